/*
 * Holds peripheral front-ends and a store for byte templates. Displays and MoneyReaders each hold
 * a Perifericos parent and forward their calls to it, passing themselves as the device argument.
 * MoneyReaders also keeps handler lists, which the parent calls back through its internal methods.
 * PerBase<T> runs a delegate on each element of the parent that is of type T. FPIList splits a raw
 * byte array or a hex string into FPI chunks, then hands them out in blocks of up to 50 through
 * arrays the caller supplies, logging each entry to a file next to the executable.
 */
using System;
using System.Collections.Generic;

using WellaVio.Net.Frames;
using WellaVio.Types.Enums2;


namespace WellaVio.Applications.Hard
{
    public class Displays
    {
        private Perifericos _parent;
        private List<EventConnect> _events;

        /// <summary>
        /// Only code in this assembly can create one, and each instance is tied to a single
        /// Perifericos that receives every call.
        /// </summary>
        internal Displays(Perifericos parent)
        {
            _parent = parent;
            _events = new List<EventConnect>();
        }

        /// <summary>
        /// The parent is told first and then the handler is stored. Disconnect mirrors this, and
        /// removing a handler that was never added leaves the list unchanged.
        /// </summary>
        public void Connect(EventConnect CashDrawers_Onconect)
        {
            _parent.Connect(this);
            _events.Add(CashDrawers_Onconect);
        }

        public void Disconnect(EventConnect CashDrawers_Onconect)
        {
            _parent.Disconnect(this);
            _events.Remove(CashDrawers_Onconect);
        }

        public delegate void EventConnect(object sender);

        public void OpenDrawer(string nome)
        {
            _parent.OpenDrawer(this, nome);
        }

        public void ClearScreen()
        {
            _parent.ClearScreen(this);
        }

        public void WriteLine1(string s)
        {
            _parent.WriteLine1(this, s);
        }

        public void WriteLine2(string s)
        {
            _parent.WriteLine2(this, s);
        }

        public int TamanhoDisplay()
        {
            return _parent.TamanhoDisplay(this);
        }

        public bool Existe()
        {
            return _parent.Existe(this);
        }
    }

    /// <summary>
    /// Immutable holder of a byte buffer, the count of its leading bytes that are filled, and the
    /// id it was created with. The array is kept by reference, not copied.
    /// </summary>
    public class FPI
    {
        private byte[] _fpi;
        private int _tamanho;
        private int _id;

        public FPI(byte[] fpi, int tamanho, int id)
        {
            _id = id;
            _fpi = fpi;
            _tamanho = tamanho;
        }
        public byte[] fpi
        {
            get { return _fpi; }
        }

        public int Tamanho
        {
            get { return _tamanho; }
        }

        public int ID
        {
            get { return _id; }
        }

    }
    public class FPIList : List<FPI>
    {
        /// <summary>
        /// Skips zero bytes until a non-zero byte starts a chunk, then copies bytes into a 384-byte
        /// buffer. The chunk closes when the next nine bytes are all zero or the buffer is full,
        /// and each closed chunk becomes an FPI with its filled length and the given id. Example:
        /// {0,5,7,0,0,0,0,0,0,0,0,0} skips index 0, copies 5 and 7, sees nine zeros at indexes 3 to
        /// 11, adds one FPI of Tamanho 2, then skips the rest.
        /// </summary>
        public void SetNewByteTemplate(byte[] templ, int id)
        {
            byte[] fpi = new byte[384];
            int z = 0;

            // True while between chunks; zero bytes seen in this state are dropped rather than
            // copied.
            bool sem_dados = true;

            for (int i = 0; templ.Length > i; )
            {
                if (sem_dados && templ[i] != 0)
                {
                    sem_dados = false;
                }

                if (!sem_dados)
                {
                    fpi[z] = templ[i];
                }

                i++;

                // Chunk ends are looked for only while i is below 1536. Each i < n term is
                // evaluated before the lookahead byte it precedes.
                if (!sem_dados && i < 1536)
                {
                    z++;
                    if (((templ[i] == 0)
                                && (i < 1535)
                                && (templ[i + 1] == 0)
                                && (i < 1534)
                                && (templ[i + 2] == 0)
                                && (i < 1533)
                                && (templ[i + 3] == 0)
                                && (i < 1532)
                                && (templ[i + 4] == 0)
                                && (i < 1531)
                                && (templ[i + 5] == 0)
                                && (i < 1530)
                                && (templ[i + 6] == 0)
                                && (i < 1529)
                                && (templ[i + 7] == 0)
                                && (i < 1528)
                                && (templ[i + 8] == 0))
                            || (z == fpi.Length))
                    {
                        // The buffer is handed to the FPI and a fresh one is allocated below, so
                        // no two chunks share an array.
                        Add(new FPI(fpi, z, id));
                        z = 0;
                        sem_dados = true;
                        fpi = new byte[384];
                    }
                }
            }
            // A chunk still open when the input ends is added with whatever length it reached.
            if (!sem_dados)
                Add(new FPI(fpi, z, id));

        }

        /// <summary>
        /// Splits the same way as SetNewByteTemplate but into 768-byte buffers, and checks each
        /// lookahead index against the array length first. Example: {0,0,5,7,0,0,0,0,0,0,0,0,0,3}
        /// gives an FPI of Tamanho 2 holding 5 and 7. After the nine zeros it gives a final FPI of
        /// Tamanho 1 holding 3, added after the loop.
        /// </summary>
        public void SetNewByteTemplate2(byte[] templ, int id)
        {
            byte[] fpi = new byte[768];
            int z = 0;

            bool sem_dados = true;

            for (int i = 0; templ.Length > i; )
            {
                if (sem_dados && templ[i] != 0)
                {
                    sem_dados = false;
                }

                if (!sem_dados)
                {
                    fpi[z] = templ[i];
                }

                i++;

                if (!sem_dados && i < 1536)
                {
                    z++;
                    if ((((i < templ.Length) && templ[i] == 0)
                                && (i < 1535)
                                && ((i + 1 < templ.Length) && templ[i + 1] == 0)
                                && (i < 1534)
                                && ((i + 2 < templ.Length) && templ[i + 2] == 0)
                                && (i < 1533)
                                && ((i + 3 < templ.Length) && templ[i + 3] == 0)
                                && (i < 1532)
                                && ((i + 4 < templ.Length) && templ[i + 4] == 0)
                                && (i < 1531)
                                && ((i + 5 < templ.Length) && templ[i + 5] == 0)
                                && (i < 1530)
                                && ((i + 6 < templ.Length) && templ[i + 6] == 0)
                                && (i < 1529)
                                && ((i + 7 < templ.Length) && templ[i + 7] == 0)
                                && (i < 1528)
                                && ((i + 8 < templ.Length) && templ[i + 8] == 0))
                            || (z == fpi.Length))
                    {
                        Add(new FPI(fpi, z, id));
                        z = 0;
                        sem_dados = true;
                        fpi = new byte[768];
                    }
                }
            }
            if (!sem_dados)
                Add(new FPI(fpi, z, id));

        }

        /// <summary>
        /// Reads the string two hex digits at a time as one byte and skips "00" pairs between
        /// chunks. A chunk closes when the next four digits are "0000" or the 384-byte buffer is
        /// full. Example: "00A1B20000C3" yields an FPI with bytes A1 B2 (Tamanho 2) and a final FPI
        /// with C3 (Tamanho 1). The string needs an even number of digits, because Substring(0, 2)
        /// throws on a lone last character.
        /// </summary>
        public void SetNewStringTemplate(string templ, int id)
        {
            byte[] fpi = new byte[384];
            int z = 0;

            bool sem_dados = true;
            while (templ.Length > 0)
            {
                if (sem_dados && templ.Substring(0, 2) != "00")
                {
                    sem_dados = false;
                }

                if (!sem_dados)
                {
                    fpi[z] = byte.Parse(templ.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                }

                // Consumes the pair; each pass allocates a new, shorter string.
                templ = templ.Substring(2);

                if (!sem_dados)
                {
                    z++;
                    if ((templ.Length >= 4 && templ.Substring(0, 4) == "0000") || (z == fpi.Length))
                    {
                        Add(new FPI(fpi, z, id));
                        z = 0;
                        sem_dados = true;
                        fpi = new byte[384];
                    }
                }
            }
            if (!sem_dados)
                Add(new FPI(fpi, z, id));

        }


        /*************************************************************************

            Pretende-se que coloque o seu template nos parametros indicados
            Sendo:
                Template  é um array em que já estão disponíveis 50 posições 
                                                                 vazias de memória 
                                                                 (384 bytes cada array)
                Template_size é o array que contém o tamanho de cada template
                Template_num num que irá conter o numero de templates que obteve
                             com um max de 50
                index refere a partir de onde da lista guardada começar a
                      enviar informação

         *************************************************************************/
        public void GetNetByIndex(ref byte[][] m_template, ref int[] m_template_size, ref int m_template_num, int index, ref int[] m_func_id)
        {
            // Copies entries index, index+1 and onward into slots 0, 1 and onward of the caller's
            // arrays. It stops after 50 entries or when the list runs out, then reports the count
            // through m_template_num. Example: 120 entries and index 100 fill slots 0 to 19 and
            // set m_template_num to 20; an index at or past Count yields 0. Only the first 384
            // bytes of each buffer are copied, so each m_template[i] must hold at least 384 bytes.
            int i = 0;
            bool sair = false;

            while (!sair)
            {
                if ((i >= 50) || (!(this.Count > (index + i))))
                {
                    sair = true;
                }
                else
                {
                    for (int j = 0; j < 384; j++)
                        m_template[i][j] = base[index + i].fpi[j];
                    m_template_size[i] = base[index + i].Tamanho;
                    m_func_id[i] = base[index + i].ID;
                    // Logs the slot, the list position, the id and the first two copied bytes of
                    // each entry.
                    GuardarLog(i + "|" + (index + i) + "|" + base[index + i].ID + "|" + m_template[i][0] + "|" + m_template[i][1]);
                    i++;
                }
            }
            m_template_num = i;


        }
        #region Logs Access
        /// <summary>
        /// A static lock, so writers from any instance in this process append whole lines one at a
        /// time.
        /// </summary>
        static object logm = new object();
        public static void GuardarLog(string mensagem)
        {
            lock (logm)
            {
                try
                {
                    // Appends one timestamped line to bio.log in the executable's folder. Any
                    // exception is swallowed, so logging never interrupts the caller.
                    System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "bio.log"), bgConv.GetDiaHoraMilisegundo() + " | " + mensagem + "\r\n");
                }
                catch { }
            }
        }
        #endregion
    }

    /// <summary>
    /// Control calls go straight to the Perifericos parent. Three handler lists receive the
    /// parent's read, returned and status notifications.
    /// </summary>
    public class MoneyReaders
    {
        private Perifericos _parent;
        private List<EventConnect> _events;
        private List<EventReturned> _eventsr;
        private List<EventStatus> _eventsstatus;

        internal MoneyReaders(Perifericos parent)
        {
            _parent = parent;
            _events = new List<EventConnect>();
            _eventsr = new List<EventReturned>();
            _eventsstatus = new List<EventStatus>();
        }

        /// <summary>
        /// Adds to the status list without telling the parent, unlike Connect.
        /// </summary>
        public void StatusCheckActivate(EventStatus StatusReaders_OnMoney)
        {
            _eventsstatus.Add(StatusReaders_OnMoney);
        }

        public void StatusCheckDeactivate(EventStatus StatusReaders_OnMoney)
        {
            _eventsstatus.Remove(StatusReaders_OnMoney);
        }

        public void Connect(EventConnect MoneyReaders_OnMoney)
        {
            _parent.Connect(this);
            _events.Add(MoneyReaders_OnMoney);
        }

        public void ConnectReturned(EventReturned Money_OnMoney)
        {
            _eventsr.Add(Money_OnMoney);
        }

        public void Disconnect(EventConnect MoneyReaders_OnMoney)
        {
            _parent.Disconnect(this);
            _events.Remove(MoneyReaders_OnMoney);
        }

        public void DisconnectReturned(EventReturned Money_OnMoney)
        {
            _eventsr.Remove(Money_OnMoney);
        }

        /// <summary>
        /// Only the most recently added handler is called, and with none registered the
        /// notification is dropped. MoneyReturned and StatusReaded follow the same rule.
        /// </summary>
        internal void MoneyReaded(object sender, object valor, byte sn)
        {
            if (_events.Count > 0)
                _events[_events.Count - 1](sender, valor, sn);
        }

        internal void MoneyReturned(object sender, object valor)
        {
            if (_eventsr.Count > 0)
                _eventsr[_eventsr.Count - 1](sender, valor);
        }

        internal void StatusReaded(object sender, object status)
        {
            if (_eventsstatus.Count > 0)
                _eventsstatus[_eventsstatus.Count - 1](sender, status);
        }

        public bool HardwareDaTroco()
        {
            return _parent.HardwareDaTroco();
        }

        public bool GetTemTroco(decimal value)
        {
            return _parent.GetTemTroco(value);
        }

        public decimal DisponibilizarTroco(decimal value)
        {
            return _parent.DisponibilizarTroco(value);
        }

        public Result ProcessarPagamentoCofre(decimal value)
        {
            bgApplicationBase.Log("ProcessarPagamentoCofre");
            return _parent.ProcessarPagamentoCofre(value);
        }


        public Result ProcessarExtornoCofre(decimal value)
        {
            return _parent.ProcessarExtornoCofre(value);
        }

        public Result CancelaPagamento()
        {
            return _parent.CancelaPagamento();
        }
        public void DesactivarMDB()
        {
            _parent.DesactivarMDB();
        }


        public void ActivarMDB()
        {
            _parent.ActivarMDB();
        }

        public delegate void EventConnect(object sender, object valor, byte sn);
        public delegate void EventReturned(object sender, object valor);
        public delegate void EventStatus(object sender, object status);
    }

    /// <summary>
    /// Base for types that act on every peripheral of one type held by a Perifericos.
    /// </summary>
    public class PerBase<T>
    {
        protected Perifericos parent;

        internal PerBase(Perifericos parent)
        {
            this.parent = parent;
        }

        protected void Exec(EventExec method)
        {
            T perif;
            // Only elements of type T, including its subclasses, get the call. With no matching
            // element, the method is never invoked.
            foreach (object perifMoeda in parent)
            {
                if (perifMoeda is T)
                {
                    perif = (T)perifMoeda;
                    method(perif);
                }
            }
        }

        /// <summary>
        /// Applies the same filter as Exec and passes the same param array to every matching
        /// peripheral.
        /// </summary>
        protected void Exec(EventExec1 method, object[] param)
        {
            T perif;
            foreach (object perifMoeda in parent)
            {
                if (perifMoeda is T)
                {
                    perif = (T)perifMoeda;
                    method(perif, param);
                }
            }
        }

        protected delegate void EventExec(T p);
        protected delegate void EventExec1(T p, object[] param);
    }

    /// <summary>
    /// Per-device settings: a local flag, an id, an access type, an access-point reference and a
    /// port. The ID starts at 0 and is set afterwards through its setter.
    /// </summary>
    public class Periferico
    {
        private bool _local;
        private long _ID;
        private AccessTypes _io;
        private long _refAcessoPonto;
        private int _TamanhoDisplay;
        private string _porta = "";

        public Periferico(bool local, long refAcessoPonto, AccessTypes io)
        {
            _local = local;
            _ID = 0;
            _refAcessoPonto = refAcessoPonto;
            _io = io;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }


        public AccessTypes io
        {
            get { return _io; }
        }

        public long refAcessoPonto
        {
            get { return _refAcessoPonto; }
        }

        public string Porta
        {
            get { return _porta; }
            internal set { _porta = value; }
        }

        public int TamanhoDisplay
        {
            get { return _TamanhoDisplay; }
        }

        internal virtual void Connect(object hard)
        { }

        internal virtual void Disconnect(object hard)
        { }

        /// <summary>
        /// Public way to set Porta, whose setter is internal.
        /// </summary>
        public void Fill(string porta)
        {
            _porta = porta;
        }

        internal void OpenDrawer(object hard, string nome)
        {

        }

        /// <summary>
        /// Uses an exact type comparison, so a subclass of Displays would not pass the check.
        /// </summary>
        internal void ClearScreen(object hard)
        {
            if (hard.GetType().Equals(typeof(Displays)))
            {
            }
        }

        internal void WriteLine1(object hard, string s)
        {
            if (hard.GetType().Equals(typeof(Displays)))
            {
            }
        }

        internal void WriteLine2(object hard, string s)
        {
            if (hard.GetType().Equals(typeof(Displays)))
            {
            }
        }

        internal bool DesactivarMDB()
        {
            return true;
        }


        internal bool ActivarMDB()
        {
            return true;
        }



        /// <summary>
        /// Waits about conta × 100 ms, pumping the calling thread's Windows Forms messages at each
        /// step; for example, conta 10 waits about one second.
        /// </summary>
        private void SleepWithEvents(int conta)
        {
            for (int i = 0; i < conta; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

    }

}
