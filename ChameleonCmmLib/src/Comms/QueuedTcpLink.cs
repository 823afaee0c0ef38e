using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ChameleonCmmLib.Comms
{
    /// <summary>
    /// One TCP connection with a queue of received packets. A reader thread cuts the incoming text
    /// after each character of Delimeters, so every packet keeps its delimiter; text without one
    /// waits for the next read.
    /// </summary>
    public abstract class QueuedTcpLink
    {
        protected QueuedTcpLink(string ipAddress, int port)
        {
            IpAddress = ipAddress;
            Port = port;
        }

        protected string IpAddress { get; private set; }
        protected int Port { get; private set; }
        public string Delimeters { get; set; } = "\n";

        private TcpClient connection = null;
        private List<TcpPacketIn> receiveList = new List<TcpPacketIn>();

        public bool IsConnected
        {
            get { return connection != null; }
        }

        public bool HasReceivedData
        {
            get { lock (receiveList) { return receiveList.Count > 0; } }
        }

        /// <summary>
        /// Hands over the packets received so far and empties the queue.
        /// </summary>
        public List<TcpPacketIn> GetReceiveList()
        {
            lock (receiveList)
            {
                List<TcpPacketIn> rxList = new List<TcpPacketIn>(receiveList);
                receiveList.Clear();
                return rxList;
            }
        }

        /// <summary>
        /// Sends the text as it is; without a connection it is dropped.
        /// </summary>
        public void AddOutPacket(TcpPacketOut packet)
        {
            TcpClient c = connection;
            if (c == null || packet.Packet.Length == 0) return;
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(packet.Packet);
                c.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("TCP.AddOutPacket(): " + e.Message);
                Close(c);
            }
        }

        /// <summary>
        /// Makes c the connection, closing the one before, and starts reading it.
        /// </summary>
        protected void Attach(TcpClient c)
        {
            c.NoDelay = true;
            TcpClient old = Interlocked.Exchange(ref connection, c);
            if (old != null) old.Close();
            new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
        }

        protected void Close()
        {
            TcpClient c = connection;
            if (c != null) Close(c);
        }

        private void Close(TcpClient c)
        {
            Interlocked.CompareExchange(ref connection, null, c);
            c.Close();
        }

        private void ReadLoop(TcpClient c)
        {
            StringBuilder packet = new StringBuilder();
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = c.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    foreach (char ch in Encoding.ASCII.GetString(buffer, 0, count))
                    {
                        packet.Append(ch);
                        if (Delimeters.IndexOf(ch) >= 0)
                        {
                            lock (receiveList) { receiveList.Add(new TcpPacketIn(packet.ToString())); }
                            packet.Clear();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation("TCP.ReadLoop(): " + e.Message);
            }
            Close(c);
        }
    }
}
