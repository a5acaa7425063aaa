/*
 * Starts a bgTcpServer listening on port 33 and keeps running until console input is read.
 */
using System;

namespace bgTcp
{
    class Program
    {
        static void Main(string[] args)
        {
            bgTcpServer server = new bgTcpServer(33);
            server.StartListening();
            Console.Read();
        }
    }
}
