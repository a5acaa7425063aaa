/*
 * Describes a hardware command frame with a message type, a hardware type and a command, written
 * as their numbers after "Hardware|8". Both constructors are private, so outside code gets
 * instances through the static card-reader factories. Example: CardReadersRequestOpen writes
 * "Hardware|8|1|1|1".
 */
using System;

namespace WellaVio.Net.Frames
{
    //Type Frame must have an empty constructor
    internal class FarmeHardware : BaseFrame
    {
        /// <summary>
        /// Numbering starts at 1, so a part that ToInt reads as 0 gives a value with no named
        /// member; the casts in HandleFramePart do not check the range.
        /// </summary>
        public enum HardwareTypes { CardReaders=1, Displays, CashDrawers, MoneyReaders };
        public enum MsgTypes { Request =1, Answer }
        public enum Commands {Open=1, Close }
        HardwareTypes _hardwareType; 
        MsgTypes _msgType;
        Commands _command;

        private FarmeHardware()
        {}
        private FarmeHardware(MsgTypes msgType, HardwareTypes hardwareType, Commands command): this()
        {
            _msgType = msgType;
            _hardwareType = hardwareType;
            _command = command;
        }

        public HardwareTypes HardwareType { get { return _hardwareType; } }
        public MsgTypes MsgType { get { return _msgType; } }
        public Commands Command { get { return _command; } }

        public static FarmeHardware CardReadersRequestOpen()
        {
            var r = new FarmeHardware(MsgTypes.Request, HardwareTypes.CardReaders, Commands.Open);
            return r;
        }
        public static FarmeHardware CardReadersAnswerOpen()
        {
            var r = new FarmeHardware(MsgTypes.Answer, HardwareTypes.CardReaders, Commands.Open);
            return r;
        }
        public static FarmeHardware CardReadersRequestClose()
        {
            var r = new FarmeHardware(MsgTypes.Request, HardwareTypes.CardReaders, Commands.Close);
            return r;
        }

        protected override bool HandleFramePart(string[] Parts)
        {
            // At least three parts are needed, and any extra parts are ignored.
            if (Parts.Length < 3)
                return false;
            _msgType = (MsgTypes)ToInt(Parts[0]);
            _hardwareType = (HardwareTypes)ToInt(Parts[1]);
            _command = (Commands)ToInt(Parts[2]);
            return true;
        }

        protected override string GetPartString()
        {
            // Order must match HandleFramePart: message type, hardware type, command.
            return Append(new string[] { FromInt((int)_msgType), FromInt((int)_hardwareType), FromInt((int)_command) });
        }

        public override string Name
        {
            get { return "Hardware"; }
        }

        public override string Version
        {
            get { return "8"; }
        }
    }
}
