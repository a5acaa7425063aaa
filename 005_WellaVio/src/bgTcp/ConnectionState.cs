using WellaVio.bgTcp.Tcp;
using System.Threading;
using Timer = System.Windows.Forms.Timer;

namespace bgTcp {
    /// <summary>
    /// Lists the four states a connection can be in.
    /// </summary>
    public enum ConnectionState { Disconnected, InError, Connecting, Connected};
}
