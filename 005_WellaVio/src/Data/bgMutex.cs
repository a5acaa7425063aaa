/*
 * Wraps a System.Threading.Mutex and tracks which thread holds it, whether it is held and how
 * deeply. bgDatabase uses it to serialize its queries and checks IsWating before releasing after
 * an error. bgNullableType<T> holds a value together with a flag that is set by the value
 * constructor or the setter. ColumnInfo<T> pairs a column name and a maximum length with T, and
 * converts implicitly to each of those.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace WellaVio.Data
{
    public class bgMutex
    {
        #region Variáveis
        string _Name;
        Mutex mutex;
        Thread _CurrentThread;
        /// <summary>
        /// True only when another thread holds the mutex, which means a WaitOne from the calling
        /// thread would block.
        /// </summary>
        public bool HaveToWait
        {
            get
            {
                lock (syncLock)
                {
                    return _CurrentThread != null && _Waiting && Thread.CurrentThread != _CurrentThread;
                }
            }
        }
        bool _Waiting = false;
        object syncLock = new object();
        /// <summary>
        /// Rises on each WaitOne and falls on each release. The owning thread may wait on a
        /// System.Threading.Mutex again without blocking, so the level can exceed 1.
        /// </summary>
        int Level = 0;
        #endregion
        #region Contrutor
        public bgMutex(string name)
        {
            _Name = name;
            mutex = new Mutex();
            Debug("Creating:" + name);
        }

        #endregion
        #region Métodos
        /// <summary>
        /// The body is empty, so every trace message built below is discarded.
        /// </summary>
        public void Debug(string Msg)
        {
        }
        public void WaitOne(string Method)
        {
            Debug("Waiting:Method=" + Method + "," + CurrentThread() + ":" + Level.ToString());
            mutex.WaitOne();
            Level++;
            _CurrentThread = Thread.CurrentThread;
            Debug("Continuing:Method=" + Method + "," + _CurrentThread.Name + ":" + Level.ToString());
            _Waiting = true;
        }
        public void ReleaseMutex(string Method)
        {
            if (!_Waiting)
                Debug("Erro: Realezing a Non Waiting Thread:" + CurrentThread());
            // Ownership and the waiting flag are cleared on every release, even when Level stays
            // above zero.
            _CurrentThread = null;
            _Waiting = false;
            Level--;
            Debug("Realezing:Method=" + Method + "," + CurrentThread() + ":" + Level.ToString());
            mutex.ReleaseMutex();
        }
        #endregion
        string CurrentThread()
        {
            return Thread.CurrentThread.Name;
        }
        #region Propriedades
        public bool IsWating { get { return _Waiting; } }
        #endregion

    }


    // Utilizada para transformar em nulo quando vazio
    public class bgNullableType<T>
    {
        T _Value;
        bool _HasValue;
        public bool HasValue { get { return _HasValue; } }
        public bgNullableType()
        {
            _HasValue = false;
        }
        public bgNullableType(T Value)
        {
            _HasValue = true;
            _Value = Value;
        }
        public T Value
        {
            get { return _Value; }
            set
            {
                // Assigning any value, including default(T), marks it present. Only the
                // parameterless constructor leaves HasValue false.
                _HasValue = true;
                _Value = value;
            }
        }


    }

    public class ColumnInfo<T> : IColumnInfo
    {
        public string _Name;
        int _MaxLenght;
        public ColumnInfo(string Name, int MaxLenght)
        {
            _Name = Name;
            _MaxLenght = MaxLenght;
        }
        public string Name { get { return _Name; } }
        public int MaxLeght { get { return _MaxLenght; } }
        public Type Type { get { return typeof(T); } }

        /// <summary>
        /// For new ColumnInfo&lt;string&gt;("Name", 50), the three conversions yield "Name",
        /// typeof(string) and 50.
        /// </summary>
        public static implicit operator string(ColumnInfo<T> info)
        {
            return info.Name;
        }
        public static implicit operator Type(ColumnInfo<T> info)
        {
            return info.Type;
        }
        public static implicit operator int(ColumnInfo<T> info)
        {
            return info.MaxLeght;
        }
    }
}
