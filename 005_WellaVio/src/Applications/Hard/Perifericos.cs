/*
 * Keeps the attached peripheral devices and passes each hardware command to every one of them in
 * list order, handing on the same hard argument. Start fills the list through the application only
 * when it is empty. The Displays and MoneyReaders views are built once, in the constructor, around
 * this same list.
 */
using System.Collections.Generic;
using WellaVio;

namespace WellaVio.Applications.Hard
{
    public class Perifericos : List<Periferico>
    {
        protected bgApplicationBase _app;

        Displays _displays;
        MoneyReaders _moneyReaders;
        
        /// <summary>
        /// Internal, so only this assembly creates it, bound to one application object.
        /// </summary>
        internal Perifericos(bgApplicationBase app)
        {
            _app = app;
            _displays = new Displays(this);
            _moneyReaders = new MoneyReaders(this);

        }

        /// <summary>
        /// The application is asked to fill the list only when it is empty, so calling Start again
        /// after devices are loaded adds nothing.
        /// </summary>
        virtual internal void Start()
        {
            if (this.Count == 0)
                _app.HardwareInitList();
        }

        virtual internal void Stop()
        {
        }

        /// <summary>
        /// Every device gets the same hard object. An exception from one device stops the loop, and
        /// the devices after it are not reached.
        /// </summary>
        internal virtual void Connect(object hard)
        {
            foreach (Periferico p in this)
                p.Connect(hard);
        }

        internal virtual void Disconnect(object hard)
        {
            foreach (Periferico p in this)
                p.Disconnect(hard);
        }


        public Displays Displays
        {
            get { return _displays; }
        }

        public MoneyReaders MoneyReaders
        {
            get { return _moneyReaders; }
        }

        #region Hardware

        internal bool HardwareDaTroco()
        {
            return false;            
        }


        /// <summary>
        /// Every device gets the drawer call with the same name, not only the first.
        /// </summary>
        internal void OpenDrawer(object hard, string nome)
        {
            foreach (Periferico p in this)
                p.OpenDrawer(hard, nome);
        }

        internal void ClearScreen(object hard)
        {
            foreach (Periferico p in this)
                p.ClearScreen(hard);
        }

        internal void WriteLine1(object hard, string s)
        {
            foreach (Periferico p in this)
                p.WriteLine1(hard, s);
        }

        internal void WriteLine2(object hard, string s)
        {
            foreach (Periferico p in this)
                p.WriteLine2(hard, s);
        }

        internal bool IsOpened(object hard)
        {
            foreach (Periferico p in this)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-zero display size in list order. Sizes 0, 20 and 40 give 20. An
        /// empty list, or one where every size is 0, gives 0.
        /// </summary>
        internal int TamanhoDisplay(object hard)
        {
            int r = 0;
            foreach (Periferico p in this)
            {
                r = p.TamanhoDisplay;
                if (r != 0)
                    return r;  
            }
            return r;
        }

        internal bool Existe(object hard)
        {
            foreach (Periferico p in this)
            {
            }
            return false;
        }

        public bool ExisteMoneyReaders()
        {
            foreach (Periferico p in this)
            {
            }
            return false;
        }

        public Periferico GetQRCode()
        {
            foreach (Periferico p in this)
            {
            }
            return null;
        }

        internal bool GetTemTroco(decimal value)
        {
            foreach (Periferico p in this)
            {
            }
            return false;
        }

        internal decimal DisponibilizarTroco(decimal value)
        {
            return 0;
        }

        internal Result ProcessarPagamentoCofre(decimal value)
        {
            return Result.NewOk();
        }

        internal Result ProcessarExtornoCofre(decimal value)
        {
            return Result.NewOk();
        }

        internal Result CancelaPagamento()
        {
            return Result.NewOk();
        }

        /// <summary>
        /// Deactivation and activation go to each device in list order.
        /// </summary>
        internal void DesactivarMDB()
        {
            foreach (Periferico p in this)
                p.DesactivarMDB();
        }

        internal void ActivarMDB()
        {
            foreach (Periferico p in this)
                p.ActivarMDB();
        }
        #endregion
        
    }
}
