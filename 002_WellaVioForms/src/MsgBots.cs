using System.Windows.Forms;
namespace WellaVio.Forms.Msgboxs
{
    /// <summary>
    /// A structure that is used to build a single integer out of the options for a message bot dialog.
    /// </summary>
    public struct MsgBots
    {
        /// <summary>'OK'</summary>
        public static int Ok = 1;
        /// <summary>'Cancel'</summary>
        public static int Cancel = 2;
        /// <summary>'Help'</summary>
        public static int Help = 4;
        /// <summary>'Yes'</summary>
        public static int Yes = 8;
        /// <summary>'No'</summary>
        public static int No = 16;
        /// <summary>'Abort'</summary>
        public static int Abort = 32;
        /// <summary>'Retry'</summary>
        public static int Retry = 64;
        /// <summary>'Ignore'</summary>
        public static int Ignore = 128;
        /// <summary>No Default Option</summary>
        public static int NoDef = 256;
    }
}
