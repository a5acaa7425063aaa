using System.Timers;
using System.Collections.Generic;

namespace WellaVio.Types
{
    /// <summary>
    /// Keeps a list that is rebuilt lazily: the timer only flags a reload, and OnLoadList runs on
    /// the next get, on the caller's thread. An interval of 0 creates no timer, so the list loads
    /// once until RefreshList is called.
    /// </summary>
    public class AutoRefreshList<T>
    {
        private bool _needReload = false;
        private Timer timer;
        private double _refreshInterval = 0;

        /// <summary>
        /// Lista que será preenchida pelo evento OnLoadList
        /// </summary>
        private List<T> _list;

        /// <summary>
        /// Evento que deve preencher a lista.
        /// </summary>
        public EventLoadList OnLoadList;

        /// <summary>
        /// Recria uma lista a cada intervalo de tempo determinado.
        /// </summary>
        /// <param name="refreshInterval">Intervalo em mili-segundos.</param>
        /// <remarks>
        /// O evento OnLoadList(List(of T) List) deve ser implementado para preencher a lista.
        /// </remarks>
        public AutoRefreshList(double refreshInterval)
        {
            _refreshInterval = refreshInterval;
            // With no timer, only RefreshList causes another load.
            if (_refreshInterval == 0) return;
            timer = new Timer(_refreshInterval);
            timer.Elapsed += timer_Elapsed;
        }
        public double RefreshInterval
        {
            get { return _refreshInterval; }
        }
        protected List<T> list
        {
            get { return GetList(); }
        }

        /// <summary>
        /// The same List instance is cleared and refilled, so a reference taken earlier sees the
        /// new contents.
        /// </summary>
        private List<T> GetList()
        {
            if (_list == null)
                Init();

            if (_needReload)
            {
                _needReload = false;
                _list.Clear();
                if (OnLoadList != null)
                    OnLoadList(_list);
            }
            return _list;
        }
        /// <summary>
        /// Atualiza a lista no próximo get.
        /// </summary>
        protected void RefreshList()
        {
            // A new List is created on the next get, so references to the old one keep the stale
            // contents.
            _list = null;
        }
        private void Init()
        {
            _list = new List<T>();
            _needReload = true;

            if (timer == null) return;
            timer.Enabled = true;
        }
        /// <summary>
        /// Runs on a thread-pool thread and only sets the flag, without touching the list.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _needReload = true;
        }

        public delegate void EventLoadList(List<T> Params);
    }
}
