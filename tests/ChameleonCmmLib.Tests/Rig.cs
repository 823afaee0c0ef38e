using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ChameleonCmmLib;
using ChameleonCmmLib.FDC;
using ChameleonCmmLib.LK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChameleonCmmLib.Tests
{
    /// <summary>
    /// The translator as the start joins it (ChameleonManager, LkServer, FdcClient), the
    /// controller stand-in, and the test playing the application over loopback.
    /// </summary>
    sealed class Rig : IDisposable
    {
        public readonly FdcController.FdcController Controller;
        public readonly LkServer Server = new LkServer();
        public readonly FdcClient Client = new FdcClient();
        public readonly ChameleonManager Manager;
        public readonly int AppPort = FreePort(), CmmPort = FreePort();
        private TcpClient app;
        private readonly StringBuilder received = new StringBuilder();
        private int counter = 0x10;
        /// <summary>
        /// The counter of the last packet sent.
        /// </summary>
        public string Counter;
        /// <summary>
        /// The counter the next packet will carry.
        /// </summary>
        public string Next { get { return counter.ToString("X4"); } }

        public Rig()
        {
            Controller = new FdcController.FdcController(CmmPort);
            Controller.Start();
            Manager = new ChameleonManager(Server, Client);
            Assert.True(Manager.StartProcess("127.0.0.1", AppPort, "127.0.0.1", CmmPort));
            ConnectApp();
            Until(() => CmmLog().Contains("SHOW AUTZER") && Client.CmmQueue.Count == 0);
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void ConnectApp()
        {
            if (app != null) app.Close();
            Until(() => { try { app = new TcpClient("127.0.0.1", AppPort); return true; } catch (SocketException) { return false; } });
            app.ReceiveTimeout = 3000;
            received.Clear();
        }

        public static void Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(10);
            }
        }

        public static string Packet(string counter, string word, string body)
        {
            return "S" + LkUtil.AddChecksum(counter + word + body) + "Q";
        }

        public static string Hex(double value) { return LkUtil.DoubleScale2Str(value); }

        public void Write(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            app.GetStream().Write(data, 0, data.Length);
        }

        /// <summary>
        /// Sends a packet with the next counter and returns the counter.
        /// </summary>
        public string Send(string word, string body = "")
        {
            Counter = (counter++).ToString("X4");
            Write(Packet(Counter, word, body));
            return Counter;
        }

        /// <summary>
        /// The next packet from the translator, or null when none comes in time.
        /// </summary>
        public string Read(int millis = 3000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(millis);
            byte[] buffer = new byte[1024];
            while (received.ToString().IndexOf('Q') < 0)
            {
                int wait = (int)(end - DateTime.Now).TotalMilliseconds;
                if (wait <= 0) return null;
                app.ReceiveTimeout = wait;
                try { received.Append(Encoding.ASCII.GetString(buffer, 0, app.GetStream().Read(buffer, 0, buffer.Length))); }
                catch (System.IO.IOException) { return null; }
            }
            int q = received.ToString().IndexOf('Q') + 1;
            string packet = received.ToString(0, q);
            received.Remove(0, q);
            return packet;
        }

        /// <summary>
        /// Sends a packet, checks its ack, polls with "G" and returns the reply.
        /// </summary>
        public string Ask(string word, string body = "")
        {
            string c = Send(word, body);
            Assert.Equal(Packet(c, "8001", ""), Read());
            Write("G");
            return Read();
        }

        /// <summary>
        /// The expected reply 0001 with a position in the application's frame.
        /// </summary>
        public static string PositionReply(string counter, double x, double y, double z)
        {
            return Packet(counter, "0001", Hex(x) + Hex(y) + Hex(z) + "0000000000000000");
        }

        public static string ErrorReply(string counter, ChameleonCmmLib.Interfaces.IErrorCode code)
        {
            return Packet(counter, "0003", ((int)code).ToString("X8"));
        }

        public static string Xyz(double x, double y, double z) { return Hex(x) + Hex(y) + Hex(z); }

        /// <summary>
        /// The commands the controller has received so far.
        /// </summary>
        public string[] CmmLog()
        {
            lock (Controller.Received) { return Controller.Received.ToArray(); }
        }

        /// <summary>
        /// Init, home and DCC mode, as an application starts.
        /// </summary>
        public void Ready()
        {
            Assert.NotNull(Ask("8000"));
            Assert.NotNull(Ask("4028"));
            Assert.NotNull(Ask("6001"));
        }

        public void Dispose()
        {
            if (app != null) app.Close();
            Manager.StopProcess();
            Controller.Stop();
        }
    }
}
