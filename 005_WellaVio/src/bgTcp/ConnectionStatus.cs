/*
 * Lists connection outcomes, telling apart user and host disconnects and timeouts in the connect,
 * receive and send steps.
 */
using WellaVio.bgTcp.Tcp;
using System.Net.Sockets;

namespace WellaVio.bgTcp {
    public enum ConnectionStatus {
        /// <summary>
        /// Being first, this is zero and the default of an unset field.
        /// </summary>
        NeverConnected,
        Connecting,
        Connected,
        AutoReconnecting,
        DisconnectedByUser,
        DisconnectedByHost,
        ConnectFail_Timeout,
        ReceiveFail_Timeout,
        SendFail_Timeout,
        SendFail_NotConnected,
        Error
    }
}
