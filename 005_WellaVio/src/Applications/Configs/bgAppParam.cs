using System;
using System.Collections.Generic;
using WellaVio;
using WellaVio.Types;
using WellaVio.Applications.Infos;

namespace WellaVio.Applications.Configs
{
    /// <summary>
    /// One stored parameter value, scoped optionally to a computer, an application and an operator;
    /// a null scope means it applies to any.
    /// </summary>
    public class bgAppParam
    {
        string _Key;
        IComputerBase _computer;
        IOperatorBase _operator;
        IApplicationBase _application;
        string _value;

        public bgAppParam(string key, IComputerBase computer,IApplicationBase application, IOperatorBase _operator, string value)
        {
            _Key = key;
            _computer = computer;
            this._operator = _operator;
            _application = application;
            _value = value;
        }

        public string Key
        {
            get { return _Key; }
        }

        public IComputerBase Computer
        {
            get { return _computer; }
        }

        public IOperatorBase Operator
        {
            get { return _operator; }
        }

        public IApplicationBase Application
        {
            get { return _application; }
        }
        public string Value
        {
            get { return _value; }
            internal set { _value = value; }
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

        /// <summary>
        /// True only when the value converts to exactly 1; any other number reads as false.
        /// </summary>
        public bool AsBool
        {
            get { return bgConv.StrToInt(_value) == 1; }
        }

        public DateTime AsTime
        {
            get { return bgConv.StrToTime(_value); }
        }
    }

    public class bgAppParams : AutoRefreshList<bgAppParam>
    {
        public bgAppParams(double RefreshInterval)
            : base(RefreshInterval)
        {
        }
      
        public void Add(String Key, IComputerBase computer,IApplicationBase app, IOperatorBase oper, string value)
        {
            list.Add(new bgAppParam(Key, computer,app, oper, value));
        }

        public void Add(bgAppParam bgParam)
        {
            list.Add(bgParam);
        }

        public List<bgAppParam> GetAllBDParams()
        {
            return list;
        }

        /// <summary>
        /// Looks up using the current computer and application and no operator.
        /// </summary>
        public bgAppParam Get(string Key)
        {
            return Get(Key, bgApplicationBase.Info.Computer, bgApplicationBase.Info.Application, null);
        }

        /// <summary>
        /// Picks the most specific matching entry. A score must be strictly greater to win, so
        /// among equal scores the earlier entry in the list is kept, and when nothing matches the
        /// result is null.
        /// </summary>
        public bgAppParam Get(String Key, IComputerBase computer, IApplicationBase app, IOperatorBase oper)
        {
            bgAppParam retvalue = null;
            int bestScore = 0;
            int index = 0;
            foreach (bgAppParam bgAppPar in list)
            {
                int r = Compare(bgAppPar, Key, computer, app, oper);
                if (r > bestScore)
                {
                    bestScore = r;
                    retvalue = bgAppPar;
                }
                index++;
            }
            return retvalue;
        }       

        /// <summary>
        /// Scores one entry: -1 when the key, application or computer differs, otherwise 3 when the
        /// computer matches, else 2 when the application matches, else 1. The operator slot is
        /// fixed at 0, so operator scoping plays no part here.
        /// </summary>
        int Compare(bgAppParam p, string Key, IComputerBase computer, IApplicationBase app, IOperatorBase oper)
        {
            int[] c = {
                
                         (p.Key == Key  ?1:-1),
                         Compare(p.Application , app) ,
                         Compare(p.Computer , computer) ,
                         0
                      };

            for (int i = 3; i >= 0; i--)
            {
                // Any negative slot rejects the entry outright.
                if (c[i] < 0) return -1;
            }

            for (int i = 3; i >= 1; i--)
            {
                if (c[i] > 0)
                    return i + 1;
            }

            // Entries that get here name no computer or application: they apply to any, and score
            // 1 so that Get, which only takes scores above 0, can still choose them.
            return 1;
        }

        /// <summary>
        /// Gives 1 when the entry names the wanted ID, 0 when it names none (null or ID 0, meaning
        /// "any"), and -1 when it names another one or there is none wanted.
        /// </summary>
        int Compare(IParamValue p1, IParamValue p2)
        {
            return (p1 == null || p1.ID == 0) ? 0 : (p2 != null && p1.ID == p2.ID) ? 1 : -1;
        }

        internal void InitList()
        {
            RefreshList();
        }
    }
}
