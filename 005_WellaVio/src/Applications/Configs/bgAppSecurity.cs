/*
 * Holds stored security entries, each a key and a string value that may be bound to a computer and
 * an operator, and picks the entry that best fits a request. Get scores every entry against the
 * key, computer and operator and keeps the first highest score. An operator-specific entry
 * therefore beats a computer-specific one, which beats one that names neither. Values are read
 * through typed views, and AsBool is true only when the text converts to the integer 1.
 */
using System;
using System.Collections.Generic;
using WellaVio.Types;
using WellaVio.Applications.Infos;

namespace WellaVio.Applications.Configs
{
    [Serializable]
    public class bgAppSecurity : MarshalByRefObject
    {
        string _Key;
        IComputerBase _computer;
        IOperatorBase _operator;
        /// <summary>
        /// New entries start with the value "0".
        /// </summary>
        string _value = "0";

        /// <summary>
        /// The parameterless constructor and the settable properties let an entry be filled one
        /// field at a time.
        /// </summary>
        public bgAppSecurity() { }

        public bgAppSecurity(string key, IComputerBase computer, IOperatorBase _operator, string value)
        {
            _Key = key;
            _computer = computer;
            this._operator = _operator;
            _value = value;
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        public IComputerBase Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }

        public IOperatorBase Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string AsString
        {
            get { return _value; }
        }

        public long AsLong
        {
            get { return bgConv.StrToLong(_value); }
        }

        public int AsInt
        {
            get { return bgConv.StrToInt(_value); }
        }

        public bool AsBool
        {
            get { return bgConv.StrToInt(_value) == 1; }
        }

        public DateTime AsTime
        {
            get { return bgConv.StrToTime(_value); }
        }
    }

    public class bgAppSecuritys : AutoRefreshList<bgAppSecurity>
    {
        public bgAppSecuritys(double RefreshInterval)
            : base(RefreshInterval)
        {
            
        }

        public void Add(string Key, IComputerBase computer,IOperatorBase oper, string value)
        {
            list.Add(new bgAppSecurity(Key, computer, oper,  value));
        }

        /// <summary>
        /// Uses the running application's current computer and operator. The application argument
        /// plays no part in scoring.
        /// </summary>
        public bgAppSecurity Get(string Key)
        {
            return Get(Key, bgApplicationBase.Info.Computer, bgApplicationBase.Info.Application, bgApplicationBase.Info.Operator);
        }

        public bgAppSecurity Get(String Key, IComputerBase computer,IApplicationBase app , IOperatorBase oper)
        {
            // Operators with ID 1 or 2 skip the list. They get a new entry valued "true", which is
            // not added to the list.
            if (oper != null && (oper.ID == 1 || oper.ID == 2))
                return new bgAppSecurity(Key, computer, oper, "true");

            // Because bestScore starts at 0 and only a higher score replaces the pick, an entry
            // scoring -1 is never chosen. Ties keep the earlier entry, and when nothing matches
            // the result is null.
            bgAppSecurity retvalue = null;
            int bestScore = 0;
            foreach (bgAppSecurity bgAppPar in list)
            {
                int r = Compare(bgAppPar, Key, computer, oper);
                if (r > bestScore)
                {
                    bestScore = r;
                    retvalue = bgAppPar;
                }
            }
            return retvalue;
        }

        /// <summary>
        /// Scores: -1 when the key, computer or operator differs, else 4 when the operator matches,
        /// else 3 when the computer matches, else 1. The fallback of 1, not 0, lets a key-only
        /// match still win in Get, which needs a score above 0.
        /// </summary>
        int Compare(bgAppSecurity p, string Key, IComputerBase computer, IOperatorBase oper)
        {
            // Slot 1 is fixed at 0, so the application never counts. Example: the key matches, the
            // entry names no computer, and operator 7 is both asked and stored; that gives
            // {1,0,0,1}, which scores 4.
            int[] c = {
                         (p.Key == Key  ?1:-1),
                         0,
                         Compare(p.Computer , computer) ,                      
                         Compare(p.Operator , oper) 
                      };

            // A -1 in any slot rejects the entry before ranking.
            for (int i = 3; i >= 0; i--)
            {
                if (c[i] < 0) return -1;
            }
    
            // Slots are checked from operator down to computer, so the narrowest matching scope
            // wins. Slot 0 is never reached here.
            for (int i = 3; i >= 1; i--)
            {
                if (c[i] > 0)
                    return i + 1;
            }

            return 1;
        }

        /// <summary>
        /// 1 when the entry names the wanted ID, 0 when it names none (null or ID 0, meaning "any"),
        /// -1 when it names another one or there is none wanted.
        /// </summary>
        int Compare(IParamValue p1, IParamValue p2)
        {
            return (p1 == null || p1.ID == 0) ? 0 : (p2 != null && p1.ID == p2.ID) ? 1 : -1;
        }

       /// <summary>
       /// Returns the internal list object itself, so changes the caller makes show up in later
       /// lookups.
       /// </summary>
       public List<bgAppSecurity> GetAllBDSecurities()
        {
            return list;
        }

        /// <summary>
        /// Reloads the entries through the base class's refresh.
        /// </summary>
        internal void InitList()
        {
            RefreshList();
        }
    }
}
