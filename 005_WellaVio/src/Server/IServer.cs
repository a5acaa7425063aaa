/*
 * Declares a server contract with Start, Stop and the time of the last keep-alive.
 */
using System;

namespace WellaVio.Server {
    public interface IServer {
        bool Start();

        void Stop();

        DateTime LastKeepAlive { get; }
    }
}
