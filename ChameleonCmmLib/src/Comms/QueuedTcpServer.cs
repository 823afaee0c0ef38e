using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ChameleonCmmLib.Comms
{
    /// <summary>
    /// Listens on the given address and port and takes the application's connection; a newer
    /// connection replaces the one before.
    /// </summary>
    public class QueuedTcpServer : QueuedTcpLink
    {
        private TcpListener listener = null;

        public QueuedTcpServer(string ipAddress, int port) : base(ipAddress, port) { }

        public void Start()
        {
            TcpListener l = new TcpListener(IPAddress.Parse(IpAddress), Port);
            l.Start();
            listener = l;
            new Thread(() => AcceptLoop(l)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Frees the port and closes the connection.
        /// </summary>
        public void Stop()
        {
            if (listener != null) listener.Stop();
            listener = null;
            Close();
        }

        private void AcceptLoop(TcpListener l)
        {
            try
            {
                while (true)
                {
                    Attach(l.AcceptTcpClient());
                }
            }
            catch (Exception e)
            {
                // Stop ends the wait for a connection.
                Trace.TraceInformation("TCP.AcceptLoop(): " + e.Message);
            }
        }
    }
}
