/*
 * Carries eight values after "Can|3": TcpMsgID, TcpNetID, TcpCardID, TcpAcessoPontoID, Tipo,
 * Serial, Sentido and Valor. HandleFramePart reads them in the same order GetPartString writes
 * them. Serial is the only field sent as escaped text; the rest go as numbers.
 */
using System;
using WellaVio.Types.Enums;
using WellaVio.Types.Enums2;

namespace WellaVio.Net.Frames
{
    public class FrameCan : BaseFrame
    {
        /// <summary>
        /// Types has no named members, so Tipo holds whatever number the frame carries.
        /// </summary>
        public enum Types { }
        private int _TcpMsgID;
        public int TcpMsgID
        {
            get { return _TcpMsgID; }
        }
        private int _TcpNetID;
        public int TcpNetID {
            get { return _TcpNetID; }
        }
        private int _TcpCardID;
        public int TcpCardID {
            get { return _TcpCardID; }
        }
        private long _TcpAcessoPontoID;
        public long TcpAcessoPontoID {
            get { return _TcpAcessoPontoID; }
        }

        private Types _tipo;
        public Types Tipo
        {
            get { return _tipo; }
            // Tipo, Serial and Sentido can be set inside the assembly; the id fields and Valor
            // change only through HandleFramePart.
            internal set { _tipo = value; }
        }
        private string _serial;
        public string Serial
        {
            get { return _serial; }
            internal set { _serial = value; }
        }
        private AccessTypes _sentido;
        public AccessTypes Sentido
        {
            get { return _sentido; }
            internal set { _sentido = value; }
        }
        private int _valor;
        public int Valor
        {
            get { return _valor; }
        }

        public FrameCan() { }

        protected override bool HandleFramePart(string[] p)
        {
            // Fewer than eight parts leave every field unchanged; parts past the eighth are
            // ignored.
            if (p.Length < 8)
                return false;
            _TcpMsgID = ToInt(p[0]);
            _TcpNetID = ToInt(p[1]);
            _TcpCardID = ToInt(p[2]);
            _TcpAcessoPontoID = ToLong(p[3]);
            _tipo = (Types)ToInt(p[4]);
            // Serial is unescaped with ToStr to match FromStr on the sending side.
            _serial = ToStr(p[5]);
            _sentido = (AccessTypes)ToInt(p[6]);
            _valor = ToInt(p[7]); 
            return true;
        }

        protected override string GetPartString()
        {
            return Append(new string[] {               
                FromInt(_TcpMsgID),
                FromInt(_TcpNetID),
                FromInt(_TcpCardID),
                FromLong(_TcpAcessoPontoID),
                FromInt((int)_tipo),             
                FromStr(_serial),
                FromInt((int)_sentido),
                FromInt(_valor)
            });
        }

        /// <summary>
        /// Only defers to BaseFrame, which writes "Can|3|" followed by the eight parts.
        /// </summary>
        public override string ToFrame()
        {
            return base.ToFrame();
        }

        public override string Name
        {
            get
            {
                return "Can";
            }
        }

        public override string Version
        {
            get { return "3"; }
        }
    }
}
