/*
 * Carries a system event, such as a shutdown, as a BaseFrame with Tipo, Evento, ID, ServerMode and
 * ShutdownTime, in the order the position constants give. The Shutdown factories fill Tipo, Evento
 * and ShutdownTime and leave ID and ServerMode at their defaults.
 */
namespace WellaVio.Net.Frames
{
    public class FrameSystem : BaseFrame
    {
        public override string Name { get { return "FrameSystem"; } }
        public override string Version { get { return "8"; } }
        /// <summary>
        /// These indexes count from the first part after Name and Version. HandleFramePart reads by
        /// them, so they must follow GetPartString's order.
        /// </summary>
        public const int TipoPosition = 0;
        public const int EventoPosition = 1;
        public const int IdPosition = 2;
        public const int ServerModePosition = 3;
        public const int ShutdownTimePosition = 4;
        public enum Types { Unknown, Shutdown }

        #region GetStrings
        protected override string GetPartString()
        {
            // Example: Shutdown(evento, 30) writes "FrameSystem|8|1|", then Evento's number, "0",
            // ServerMode's number and "30"; Tipo is 1 because Shutdown is the second Types member.
            return Append(new string[] {
                FromInt((int)_Tipo), 
                FromInt((int)_Evento), 
                FromLong(_ID),
                FromInt((int)_ServerMode),
                FromInt(_ShutdownTime)
            });
        }
        #endregion

        #region HandleFrame
        protected override bool HandleFramePart(string[] Parts)
        {
            // Four parts are the minimum, so a frame without ShutdownTime is still accepted.
            if (Parts.Length < 4)
                return false;
            _Tipo = (Types)ToInt(Parts[TipoPosition]);
            _Evento = (FrameSystemEventos)ToInt(Parts[EventoPosition]);
            _ID = ToLong(Parts[IdPosition]);
            _ServerMode = (ServerModes)ToInt(Parts[ServerModePosition]);
            // A frame written without the shutdown time reads as no delay.
            _ShutdownTime = (Parts.Length > ShutdownTimePosition) ? ToInt(Parts[ShutdownTimePosition]) : 0;
            return true;
        }
        #endregion
        #region Incializadores especiais
        /// <summary>
        /// Without a time argument, ShutdownTime is 0.
        /// </summary>
        public static FrameSystem Shutdown(FrameSystemEventos evento) { return Shutdown(evento, 0); }
        public static FrameSystem Shutdown(FrameSystemEventos evento, int time)
        {
            return new FrameSystem()
            {
                Tipo = Types.Shutdown,
                Evento = evento,
                ShutdownTime = time
            };
        }
        #endregion
        #region Propriedades
        private Types _Tipo = Types.Unknown;
        public Types Tipo { get { return _Tipo; } set { _Tipo = value; } }
        private ServerModes _ServerMode = ServerModes.Null;
        public ServerModes ServerMode { get { return _ServerMode; } set { _ServerMode = value; } }
        private int _ShutdownTime = 0;
        public int ShutdownTime { get { return _ShutdownTime; } set { _ShutdownTime = value; } }
        private long _ID;
        public long ID { get { return _ID; } set { _ID = value; } }
        private FrameSystemEventos _Evento;
        public FrameSystemEventos Evento { get { return _Evento; } set { _Evento = value; } }
        #endregion
    }
}
