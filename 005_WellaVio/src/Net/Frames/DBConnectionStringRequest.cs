/*
 * Requests connection data by name, sending Nome and UpdateVersion after
 * "DBConnectionStringRequest|1".
 */
using System;
using WellaVio.Net.Frames;

namespace WellaVio.Net.Frames
{
    public class DBConnectionStringRequest : BaseFrame
    {
        public DBConnectionStringRequest(string nome, string updateversion) {
            _nome = nome;
            _UpdateVersion = updateversion;
        }
        string _nome = "";
        public string Nome { get { return _nome; } }
        string _UpdateVersion = "";
        public string UpdateVersion { get { return _UpdateVersion; } }

        protected override bool HandleFramePart(string[] p)
        {
            // One or two parts are accepted, so a frame without the update version still reads;
            // UpdateVersion then keeps its current value.
            if (p == null || p.Length > 2)
                return false;
            _nome = ToStr(p[0]);
            if (p.Length > 1)
                _UpdateVersion = ToStr(p[1]);
            return true;
        }

        protected override string GetPartString()
        {
            // A null field is written as an empty string by FromStr.
            return Append( new string[] { 
                FromStr(_nome), 
                FromStr(_UpdateVersion)
            });
        }

        public override string Name
        {
            get { return "DBConnectionStringRequest"; }
        }

        public override string Version
        {
            get { return "1"; }
        }
    }
}
