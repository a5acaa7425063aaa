/*
 * Carries MaquinaNome, an application type, operador and EntidadeID as a BaseFrame, written in
 * that order after "ConnectConnectionRequest|2". Example: "PC1", 3, 7, 9 gives
 * "ConnectConnectionRequest|2|PC1|3|7|9".
 */
using System;
using WellaVio.Net.Frames;
namespace WellaVio.Net.Frames
{
    public class ConnectConnectionRequest : BaseFrame
    {
        string _MaquinaNome = "";
        public string MaquinaNome { get { return _MaquinaNome; } }
        int _AplicationType = 0;
        public int AplicacaoTipo { get { return _AplicationType; } }
        long _operador = 0;
        public long operador { get { return _operador; } }
        long _EntidadeID = 0;
        public long EntidadeID { get { return _EntidadeID; } }
        /// <summary>
        /// There is no empty constructor, so a receiver builds an instance with any arguments, and
        /// HandleFrame then overwrites them.
        /// </summary>
        public ConnectConnectionRequest(string MaquinaNome, int AplicacaoTipo, long operador, long EntidadeID) {
            _MaquinaNome = MaquinaNome;
            _AplicationType = AplicacaoTipo;
            _operador = operador;
            _EntidadeID = EntidadeID;
        }

        protected override bool HandleFramePart(string[] p)
        {
            // Exactly four parts are required; with any other count the fields keep their previous
            // values.
            if (p == null || p.Length != 4)
                return false;
            _MaquinaNome = ToStr(p[0]);
            _AplicationType = ToInt(p[1]);
            _operador = ToLong(p[2]);
            _EntidadeID = ToLong(p[3]);
            return true;
        }

        protected override string GetPartString()
        {
            // Order must match the indexes HandleFramePart reads.
            return Append(new string[] { 
                FromStr(_MaquinaNome),
                FromInt(_AplicationType),
                FromLong(_operador),
                FromLong(_EntidadeID)
            });
        }

        public override string Name
        {
            get { return "ConnectConnectionRequest"; }
        }

        public override string Version
        {
            get { return "2"; }
        }
    }
}
