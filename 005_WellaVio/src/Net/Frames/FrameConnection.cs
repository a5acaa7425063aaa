/*
 * Extends the database connection frame with a request/answer type and an update-server location,
 * nesting a whole FrameUpdateServer frame inside its own. The written layout is
 * "Connection|2|type|UpdateServer|8|host|port|" followed by the seven database parts. HandleFrame
 * splits off the type and passes the rest to HandleFramePart, which reads the update server from
 * it and then the database parts after the update server's four.
 */
using System;
using System.Text;

namespace WellaVio.Net.Frames
{
    public class FrameConnection : FrameDatabaseConnection
    {
        public enum Tipos { Request = 1, Answer};
        Tipos _tipo;
        public Tipos Tipo { get { return _tipo; } }
        internal FrameUpdateServer _UpdateServer;
        public FrameUpdateServer UpdateServer { get { return _UpdateServer; } }
        public FrameConnection()
        {
            _tipo = Tipos.Request;
        }
        private FrameConnection(FrameDatabaseConnection db)
            :this()
        {
            _tipo = Tipos.Answer;
            // Copies db's fields by writing db as a frame and reading back its parts after Name
            // and Version.
            base.HandleFramePart(GetFramePart(db.GetString().Split(Delimiter), 2));
        }

        protected override bool HandleFramePart(string[] p)
        {
            if (p.Length < 2)
                return false;
            _tipo = (Tipos)ToInt(p[0]);
            _UpdateServer = FrameUpdateServer.FromString(p[1]);
            // The database's parts follow the update server's four.
            base.HandleFramePart(GetFramePart(p[1].Split(Delimiter), 4));
            return true;
        }

        protected override string GetPartString()
        {
            // A missing update server is written with the default host and port.
            if (_UpdateServer == null)
                _UpdateServer = new FrameUpdateServer();
            return Append(new string[] { 
                FromInt((int)_tipo),
                _UpdateServer.GetString(),
                base.GetPartString()
            });
        }
        #region Serialization
        public override string Name { get { return "Connection"; } }
        public override string Version { get { return "2"; } }
        #endregion

        public static FrameConnection Request() { return new FrameConnection(); }
        public override string ToFrame() { return base.ToFrame(); }
        public override object HandleFrame(string frame)
        {
            if (Frm.Extract(ref frame) != Name)
                return null;
            if (Frm.Extract(ref frame) != Version)
                return null;
            // The second element is the whole remaining text, not one field, because the nested
            // frame has its own delimiters.
            HandleFramePart(new string[] { Frm.Extract(ref frame), frame });
            return this.MemberwiseClone();
        }
        public static FrameConnection Answer(FrameDatabaseConnection db) { return new FrameConnection(db); }
    }
}
