/*
 * Declares the callback delegate types used for TCP messaging, covering text and byte payloads,
 * client arrival and departure, socket closure, read and write failures and connection results,
 * together with ITcpComunicator, which pairs sending and stopping with settable handlers.
 */
using WellaVio.bgTcp.Tcp;
using System;
using System.Net.Sockets;

namespace bgTcp {
    public delegate void DebugDelegate(string message);

    /// <summary>
    /// Carries the message as a string, while BytesReceived carries it as a raw byte array.
    /// </summary>
    public delegate void DataReceived(bgTcpClient client, String Message);

    public delegate void BytesReceived(bgTcpClient client, byte[] Message);

    public delegate void NewClient(bgTcpClient client);

    public delegate void ClientDisconnect(bgTcpClient client);

    /// <summary>
    /// Handlers are settable delegate properties rather than events, so callers can read or
    /// overwrite them, not only subscribe to them.
    /// </summary>
    public interface ITcpComunicator {
        bool Send(string Message);
        DataReceived OnDataReceived { get; set; }
        SocketClosed OnSocketClosed { get; set; }
        WriteFail OnWriteFail { get; set; }
        ReadFail OnReadFail { get; set; }
        ClientDisconnect OnClientDisconnect { get; set; }
        void Stop();
    }

    public delegate void FrameRecived(ConnectionFrame frame);

    public delegate void SocketClosed();

    public delegate void WriteFail();

    public delegate void ReadFail();

    public delegate void ServerDown();

    public delegate void ConnectionSuccess();

    public delegate void CoonectFail();

    public delegate void Error();
}
