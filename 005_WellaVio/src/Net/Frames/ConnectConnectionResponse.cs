/*
 * Sends one yes/no answer after "ConnectConnectionResponse|1", written as "1" for true and "0" for
 * false.
 */
using System;
using WellaVio.Net.Frames;
namespace WellaVio.Net.Frames
{
    public class ConnectConnectionResponse : BaseFrame
    {
        bool _answer;
        public bool Resposta { get { return _answer; } }

        /// <summary>
        /// Leaves the answer false and gives a receiver an instance to call HandleFrame on.
        /// </summary>
        public ConnectConnectionResponse() {
            
        }
        public ConnectConnectionResponse(bool answer) {
            _answer = answer;
        }

        protected override bool HandleFramePart(string[] p)
        {
            if (p == null || p.Length != 1)
                return false;
            // ToBool treats only exactly "1" as true, so any other text reads as false.
            _answer = ToBool(p[0]);
            return true;
        }

        protected override string GetPartString()
        {
            return Append(new string[] { 
                FromBool(_answer)
            });
        }

        public override string Name
        {
            get { return "ConnectConnectionResponse"; }
        }

        public override string Version
        {
            get { return "1"; }
        }
    }
}
