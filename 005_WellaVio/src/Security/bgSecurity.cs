/*
 * Decides whether an operator may run a given key of a given app, using per-app lists of keys that
 * each hold a grant flag and a list of excepted operators. bgSecurity builds the Apps list lazily
 * and raises OnInit, so handlers can fill it through AddApp, AddKey and AddExcept. CanRun goes
 * from app to key to exception list, and anything unknown is allowed. An unknown key in a known
 * app is recorded and reported through OnNewKey, which is relayed from AppKeys through App and
 * Apps to bgSecurity.
 */
using System;
using System.Collections.Generic;

namespace WellaVio.Security
{
    internal class App
    {
        private int _app;

        private AppKeys _keys;

        public App(int app) => _app = app;
        public int app { get => _app; }

        public delegate void EventNewKey(int app, int key);

        public event EventNewKey OnNewKey;

        /// <summary>
        /// Created on first use and subscribed, so the key events it raises reach App.OnNewKey
        /// tagged with this app's number.
        /// </summary>
        public AppKeys Keys
        {
            get
            {
                if (_keys == null)
                {
                    _keys = new AppKeys();
                    _keys.OnNewKey += new AppKeys.EventNewKey(_keys_OnNewKey);
                }
                return _keys;
            }
        }

        internal Boolean CanRun(int key, long oper) => Keys.CanRun(key, oper);

        internal void AddKey(int key, bool grant) => Keys.AddKey(key, grant);

        internal void AddExcept(int key, long oper) => Keys.AddExcept(key, oper);

        private void _keys_OnNewKey(int key) => RaiseOnNewKey(_app, key);

        private void RaiseOnNewKey(int app, int key)
        {
            if (OnNewKey == null) return;
            OnNewKey(app, key);
        }
    }

    internal class AppKey
    {
        private int _key;
        private bool _grant;
        private AppKeyExcepts _excepts;

        public AppKey(int key, bool grant)
        {
            _key = key;
            _grant = grant;
        }
        public AppKey(int key) : this(key, true)
        {
        }

        public int Key { get => _key; }
        public bool Grant { get => _grant; }

        public AppKeyExcepts Excepts
        {
            get
            {
                if (_excepts == null) _excepts = new AppKeyExcepts();
                return _excepts;
            }
        }

        /// <summary>
        /// An operator in the exception list gets the opposite of Grant.
        /// </summary>
        internal bool CanRun(long oper) => Excepts.CanRun(Grant, oper);

        internal void AddExcept(long oper) => Excepts.AddExcept(oper);
    }
    internal class AppKeyExcept
    {
        private long _operator;

        public AppKeyExcept(long oper) => _operator = oper;

        public long Operator => _operator;
    }
    internal class AppKeyExcepts : List<AppKeyExcept>
    {
        /// <summary>
        /// Example: with grant true and excepts {42}, operator 42 gets false and operator 7 gets
        /// true. With grant false, both results flip.
        /// </summary>
        internal bool CanRun(Boolean grant, long oper)
        {
            int indx = IndexOf(oper);
            if (indx == -1)
                return grant;
            return !grant;
        }

        private int IndexOf(long oper)
        {
            for (int c = 0; c < Count; c++)
                if (oper == this[c].Operator) return c;
            return -1;
        }

        internal void AddExcept(long oper)
        {
            // An operator added twice is stored once, so it still flips the result only once.
            if (IndexOf(oper) > -1) return;
            Add(new AppKeyExcept(oper));
        }
    }
    internal class AppKeys : List<AppKey>
    {
        public delegate void EventNewKey(int key);

        public event EventNewKey OnNewKey;

        internal bool CanRun(int key, long oper)//返回true表示密钥中没有包含key值.否则返回的是密钥判断的结果
        {
            int indx = IndexOf(key);
            if (indx != -1)
                return this[indx].CanRun(oper);
            // The recorded key has grant true, so later checks allow every operator until
            // exceptions are added. OnNewKey fires only on this first sighting.
            NewKey(key);
            return true;
        }

        private void NewKey(int key)
        {
            Add(new AppKey(key, true));
            RaiseOnNewKey(key);
        }

        private int IndexOf(int key)
        {
            for (int c = 0; c < Count; c++)
                if (key == this[c].Key) return c;
            return -1;
        }

        /// <summary>
        /// An existing key keeps its original grant. The grant passed in applies only when the key
        /// is created here.
        /// </summary>
        internal void AddKey(int key, bool grant) => GetForcedKey(key, grant);

        /// <summary>
        /// A missing key is created with grant true, so the exception then denies that operator.
        /// </summary>
        internal void AddExcept(int key, long oper) => GetForcedKey(key, true).AddExcept(oper);

        private AppKey GetForcedKey(int key, bool grant)
        {
            int indx = IndexOf(key);
            if (indx > -1)
                return this[indx];
            // Keys created through this path raise no OnNewKey, unlike those made by CanRun.
            AppKey chave = new AppKey(key, grant);
            Add(chave);
            return chave;
        }

        private void RaiseOnNewKey(int key)
        {
            if (OnNewKey == null) return;
            OnNewKey(key);
        }
    }
    internal class Apps : List<App>
    {
        public delegate void EventNewKey(int app, int key);

        public event EventNewKey OnNewKey;

        internal bool CanRun(int app, int key, long oper)
        {
            int indx = IndexOf(app);
            // Apps that were never added are not checked and never report keys.
            if (indx == -1)
                return true;
            return this[indx].CanRun(key, oper);
        }

        private int IndexOf(int app)
        {
            for (int i = 0; i < Count; i++)
                if (app == this[i].app) return i;
            return -1;
        }

        internal void AddApp(int app) => GetForcedApp(app);

        internal void AddKey(int app, int key, bool grant) => GetForcedApp(app).AddKey(key, grant);

        internal void AddExcept(int app, int key, long oper) => GetForcedApp(app).AddExcept(key, oper);

        /// <summary>
        /// An App created here is subscribed at once, so its key events reach Apps.OnNewKey.
        /// </summary>
        private App GetForcedApp(int app)
        {
            int indx = IndexOf(app);
            if (indx > -1)
                return this[indx];
            App aplic = new App(app);
            Add(aplic);
            aplic.OnNewKey += new App.EventNewKey(RaiseOnNewKey);
            return aplic;
        }

        private void RaiseOnNewKey(int app, int key)
        {
            if (OnNewKey == null) return;
            OnNewKey(app, key);
        }
    }
    public static class bgSecurity
    {
        public delegate void EventNewKey(int app, int key);

        public delegate void EventInit();

        public static event EventNewKey OnNewKey;

        public static event EventInit OnInit;

        private static Apps _apps;

        public static Boolean CanRun(int app, int key, long oper) => apps.CanRun(app, key, oper);

        public static void AddApp(int app) => apps.AddApp(app);

        public static void AddKey(int app, int key, bool grant) => apps.AddKey(app, key, grant);

        public static void AddExcept(int app, int key, long oper) => apps.AddExcept(app, key, oper);

        /// <summary>
        /// The next call builds an empty list and raises OnInit again. Subscribers to the static
        /// events stay attached.
        /// </summary>
        public static void ClearAll() => _apps = null;

        private static Apps apps => GetApps();

        private static Apps GetApps()
        {
            if (_apps == null)
            {
                _apps = new Apps();
                // OnInit runs after _apps is assigned, so its handlers can call AddApp, AddKey and
                // AddExcept without re-entering this branch. It runs before OnNewKey is wired, so
                // a key recorded by CanRun inside OnInit is not reported.
                RaiseOnInit();
                _apps.OnNewKey += new Apps.EventNewKey(RaiseOnNewKey);
            }
            return _apps;
        }

        private static void RaiseOnNewKey(int app, int key)
        {
            if (OnNewKey == null) return;
            OnNewKey(app, key);
        }

        private static void RaiseOnInit()
        {
            if (OnInit == null) return;
            OnInit();
        }
    }
}
