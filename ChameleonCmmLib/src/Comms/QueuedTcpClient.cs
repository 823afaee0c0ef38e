using System.Diagnostics;
using System.Net.Sockets;

namespace ChameleonCmmLib.Comms
{
    /// <summary>
    /// Connects to the controller at the given address and port.
    /// </summary>
    public class QueuedTcpClient : QueuedTcpLink
    {
        public QueuedTcpClient(string ipAddress, int port) : base(ipAddress, port) { }

        /// <summary>
        /// Tries once; IsConnected tells whether it worked.
        /// </summary>
        public void Connect()
        {
            TcpClient c = new TcpClient();
            try
            {
                c.Connect(IpAddress, Port);
                Attach(c);
            }
            catch (SocketException e)
            {
                Trace.TraceWarning("TCP.Connect(): " + e.Message);
                c.Close();
            }
        }

        public void Disconnect()
        {
            Close();
        }
    }
}
