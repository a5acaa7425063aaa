/*
 * Carries a single text field, MaquinaNome, escaped with FromStr after "FrameCloseConnection|1".
 */
using System;
using WellaVio.Net.Frames;
namespace WellaVio.Net.Frames
{
    public class FrameCloseConnection : BaseFrame
    {
        string _MaquinaNome = "";
        public string MaquinaNome { get { return _MaquinaNome; } }

        /// <summary>
        /// Gives a receiver an instance to call HandleFrame on.
        /// </summary>
        public FrameCloseConnection() { }
        public FrameCloseConnection(string MaquinaNome) {
            _MaquinaNome = MaquinaNome;
        }

        protected override bool HandleFramePart(string[] p)
        {
            // Exactly one part is required; with more or fewer, MaquinaNome keeps its value.
            if (p == null || p.Length != 1)
                return false;
            _MaquinaNome = ToStr(p[0]);
            return true;
        }

        protected override string GetPartString()
        {
            return Append(new string[] { 
                FromStr(_MaquinaNome)
            });
        }

        public override string Name
        {
            get { return "FrameCloseConnection"; }
        }

        public override string Version
        {
            get { return "1"; }
        }
    }
}
