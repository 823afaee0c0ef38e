// Stand-in for the coordinate measuring machine's controller, a device these machines lack. It
// listens on 127.0.0.1 and answers the translator's FDC command text from the state it keeps:
// homed or not, the position, the probe head angles and the security challenge. It moves
// nothing. Commands end with "\n" (the cancel with "\x02", a bare setting with "%"); replies end
// with "\r\n" and hold no G or Q, where the translator cuts packets.
//
//   INIT                       -> %
//   AUTZER                     -> homes: position 0,0,0; %
//   SHOW AUTZER                -> AUTZER TRUE | AUTZER FALSE
//   >2>GETPOS                  -> <2<POS x,y,z
//   MOVE x,y,z                 -> position x,y,z; %
//   PTMEAS x,y,z,i,j,k         -> hits the commanded point: position x,y,z; <2<HIT x,y,z,i,j,k
//   PH9 a,b                    -> head angles a,b; %
//   SHOW PH9                   -> <2<PH9 a,b
//   MODE DCC | MODE MAN        -> %
//   SHOW SECURITY              -> SECURITY n, a new challenge
//   SECURITY n                 -> % when n is the challenge, else ERROR 0x14000022
//   PRBLPA, PRBGPA, PRBPIN, PRBTYP, SET_VAR, %  -> %
//   1 + "\x02" (cancel)        -> READY
//   anything else              -> ERROR 0x12000019 INVALID COMMAND
// MOVE and PTMEAS before homing get ERROR 0x1400002C NOT HOMED. Lines given to Inject (the
// program's standard input) go to the translator as they are, with "\r\n": an E-stop
// "<2<ESTOP TRUE ", an error "ERROR 0x14000032 COLLISION", a jog box key "<2<KEY x,y,z" or an
// operator's hit "<2<HIT x,y,z,i,j,k".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FdcController
{
    public class FdcController
    {
        private TcpListener listener;
        private NetworkStream stream;
        private Random random = new Random();

        private bool isHomed = false;
        private double[] position = new double[3];
        private double[] head = new double[2];
        private string challenge = null;

        /// <summary>
        /// Every command received, in order, without its line end.
        /// </summary>
        public List<string> Received { get; } = new List<string>();

        public FdcController(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            NetworkStream s = stream;
            if (s != null) s.Close();
        }

        /// <summary>
        /// Sends a line to the translator as if the controller had sent it.
        /// </summary>
        public void Inject(string line)
        {
            Send(line + "\r\n");
        }

        private void Send(string text)
        {
            NetworkStream s = stream;
            if (s == null) return;
            byte[] data = Encoding.ASCII.GetBytes(text);
            lock (this)
            {
                try { s.Write(data, 0, data.Length); }
                catch (Exception e) { Console.WriteLine("send failed: " + e.Message); }
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    c.NoDelay = true;
                    stream = c.GetStream();
                    new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // Stop ends the wait for a connection.
            }
        }

        private void ReadLoop(TcpClient c)
        {
            StringBuilder command = new StringBuilder();
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream s = c.GetStream();
                int count;
                while ((count = s.Read(buffer, 0, buffer.Length)) > 0)
                {
                    foreach (char ch in Encoding.ASCII.GetString(buffer, 0, count))
                    {
                        command.Append(ch);
                        if (ch == '\n' || ch == '\x02' || ch == '%')
                        {
                            string cmd = command.ToString().TrimEnd('\r', '\n');
                            command.Clear();
                            lock (Received) { Received.Add(cmd); }
                            string reply = Answer(cmd);
                            Console.WriteLine("<< " + cmd.Replace("\x02", "\\x02") + (reply == null ? "" : "  >> " + reply.TrimEnd()));
                            if (reply != null) Send(reply);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The translator went away.
            }
            c.Close();
        }

        /// <summary>
        /// The controller's answer to one command, or null for none.
        /// </summary>
        private string Answer(string cmd)
        {
            int space = cmd.IndexOf(' ');
            string word = space < 0 ? cmd : cmd.Substring(0, space);
            string[] args = space < 0 ? new string[0] : cmd.Substring(space + 1).Split(',');
            switch (cmd)
            {
                case "1\x02": return "READY\r\n";
                case "INIT":
                case "%": return "%\r\n";
                case "AUTZER":
                    isHomed = true;
                    position = new double[3];
                    return "%\r\n";
                case "SHOW AUTZER": return isHomed ? "AUTZER TRUE\r\n" : "AUTZER FALSE\r\n";
                case ">2>GETPOS": return "<2<POS " + Numbers(position) + "\r\n";
                case "SHOW PH9": return "<2<PH9 " + Numbers(head) + "\r\n";
                case "SHOW SECURITY":
                    challenge = random.Next(1, 1000000).ToString();
                    return "SECURITY " + challenge + "\r\n";
            }
            switch (word)
            {
                case "MOVE":
                case "PTMEAS":
                    if (!isHomed) return "ERROR 0x1400002C NOT HOMED\r\n";
                    double[] target = Parse(args);
                    Array.Copy(target, position, 3);
                    return word == "MOVE" ? "%\r\n" : "<2<HIT " + Numbers(target) + "\r\n";
                case "PH9":
                    head = Parse(args);
                    return "%\r\n";
                case "MODE":
                    return "%\r\n";
                case "SECURITY":
                    return (challenge != null && args[0] == challenge) ? "%\r\n" : "ERROR 0x14000022 SECURITY\r\n";
                case "PRBTYP":
                case "PRBLPA":
                case "PRBGPA":
                case "PRBPIN":
                case "SET_VAR":
                    return "%\r\n";
            }
            return "ERROR 0x12000019 INVALID COMMAND\r\n";
        }

        private static double[] Parse(string[] values)
        {
            return Array.ConvertAll(values, v => double.Parse(v, CultureInfo.InvariantCulture));
        }

        private static string Numbers(double[] values)
        {
            return string.Join(",", Array.ConvertAll(values, v => v.ToString("0.0000", CultureInfo.InvariantCulture)));
        }
    }
}
