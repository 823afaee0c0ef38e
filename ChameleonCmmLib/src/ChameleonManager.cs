/*
 * Bridges two TCP links on one background thread. Packets arriving on a QueuedTcpServer go to an
 * IChmlnServer, and packets from a QueuedTcpClient go to an IChmlnClient. Each loop pass moves
 * messages between the two objects' queues and flushes their outgoing queues onto the sockets.
 * StartProcess stores the endpoints, launches the thread and waits until it flags itself active.
 * StopProcess clears that flag so the loop ends and the thread closes both sockets, while
 * ChmlnMachine holds the machine state read back through CmmMachine on each pass.
 */
using System;
using System.Collections.Generic;
using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib
{    
    public class ChameleonManager
    {
        /// <summary>
        /// Sleep in milliseconds at the end of each loop pass; with the two idle sleeps, a pass
        /// waits at least 25 + 5 + 5 = 35 ms.
        /// </summary>
        private const int THREAD_SLEEP_LOOP = 25;
        /// <summary>
        /// Sleep in milliseconds before each of the two IdleLoop calls.
        /// </summary>
        private const int THREAD_SLEEP_IDLE = 5;

        /// <summary>
        /// Refreshed from the sockets at the start of each loop pass, so they show the state as of
        /// that pass.
        /// </summary>
        public bool IsSeverConnected = false;
        public bool IsClientConnected = false;

        //Constructors
        private ChameleonManager() { }
        /// <summary>
        /// LogList stays null with this constructor; only the three-argument one sets it.
        /// </summary>
        public ChameleonManager(ChameleonCmmLib.Interfaces.IChmlnServer Server, ChameleonCmmLib.Interfaces.IChmlnClient Client)
        {
            chmlnServer = Server;
            chmlnClient = Client;
        }

        public ChameleonManager(IChmlnServer Server, IChmlnClient Client, List<string> LoggerList)
        {
            chmlnServer = Server;
            chmlnClient = Client;
            logList = LoggerList;
        }

        /// <summary>
        /// Stored by StartProcess and read by the thread when it creates the sockets, so they must
        /// be set before the thread starts.
        /// </summary>
        private string serverIpAddress;
        private int serverIpPort;
        private string clientIpAddress;
        private int clientIpPort;

        //public methods and events
        private List<string> logList;
        public List<string> LogList
        {
            get { return logList; }
        }

        /// <summary>
        /// Starts as an empty machine and is replaced on every loop pass by the server object's
        /// Machine, cast to ChmlnMachine; if that property is null, this becomes null.
        /// </summary>
        public ChmlnMachine CmmMachine = new ChmlnMachine();

        /// <summary>
        /// Starts a thread only when no server socket exists and no thread is flagged active;
        /// otherwise it returns false, having changed only the stored endpoints. It spins in 25 ms
        /// steps until the thread sets isThreadActive, so on return the flag is set but the sockets
        /// may not yet be created.
        /// </summary>
        public bool StartProcess(string ServerIpAddress, int ServerPort, string ClientIpAddress, int ClientPort)
        {
            bool isSucessful = false;

            this.serverIpAddress = ServerIpAddress;
            this.serverIpPort = ServerPort;
            this.clientIpAddress = ClientIpAddress;
            this.clientIpPort = ClientPort;

            if ((this.server == null) && (this.isThreadActive == false))
            {
                System.Threading.Thread t = new System.Threading.Thread(ProcessingThread);
                t.IsBackground = true;
                t.Start();
                System.Diagnostics.Trace.TraceInformation("Server Thread started! StartProcess()");
                while (this.isThreadActive == false)
                {
                    System.Threading.Thread.Sleep(25);
                }
                System.Diagnostics.Trace.TraceInformation("Server Thread started! StartProcess(2)");
                isSucessful = true;
            }
            return isSucessful;
        }
        /// <summary>
        /// Clears the flag and waits 250 ms to give the loop, whose pass takes at least 35 ms, time
        /// to see it and close the sockets; it returns true whether or not the thread has finished.
        /// </summary>
        public bool StopProcess()
        {
            this.isThreadActive = false;
            System.Threading.Thread.Sleep(250);
            return true;
        }


        /// <summary>
        /// Both are created by the thread and set back to null when it exits; a null server is what
        /// lets StartProcess launch a new thread.
        /// </summary>
        private ChameleonCmmLib.Comms.QueuedTcpServer server = null;
        private ChameleonCmmLib.Comms.QueuedTcpClient client = null;
        private ChameleonCmmLib.Interfaces.IChmlnServer chmlnServer = null;
        private ChameleonCmmLib.Interfaces.IChmlnClient chmlnClient = null;

        /// <summary>
        /// Shared between callers and the worker: the thread sets it true on entry, StopProcess or
        /// the thread itself clears it, and StartProcess polls it.
        /// </summary>
        private bool isThreadActive = false;

        private void ProcessingThread()
        {
            this.isThreadActive = true;
            bool dataReceived = false;

            this.server = new ChameleonCmmLib.Comms.QueuedTcpServer(serverIpAddress, serverIpPort);
            this.client = new ChameleonCmmLib.Comms.QueuedTcpClient(clientIpAddress, clientIpPort);

            // Both links split their incoming streams on the string "GQ" followed by a line feed
            // (0x0a).
            this.server.Delimeters = "GQ" + ((char)(0x0a)).ToString();
            this.client.Delimeters = "GQ" + ((char)(0x0a)).ToString();

            this.server.Start();
            this.client.Connect();

            // Each pass handles inbound application packets, forwards to the client object,
            // handles inbound CMM packets, forwards to the server object, then flushes both
            // outbound queues, so a message queued by an earlier step can reach a socket in the
            // same pass.
            while (this.isThreadActive == true)
            {
                this.CmmMachine = (ChmlnMachine)this.chmlnServer.Machine;
                this.IsSeverConnected = this.server.IsConnected;
                this.IsClientConnected = this.client.IsConnected;
                //---Operational Loop---

                //Step 1: Process Queued Respond Data
                if (this.server.HasReceivedData == true)
                {
                    // Set only by data from the server side and never reset, so the shutdown check
                    // below arms after the first application packet.
                    dataReceived = true;
                    {
                        List<ChameleonCmmLib.Comms.TcpPacketIn> rxList = this.server.GetReceiveList();
                        int recvdCount = rxList.Count;
                        for (int i = 0; i < recvdCount; i++)
                        {
                            this.chmlnServer.ProcessAppCmd(rxList[i].Packet);
                        }
                    }
                }

                //Client STEP 1b
                if (this.chmlnServer.ClientQueue.Count > 0)
                {
                    // The count is taken before sending and only that many entries are removed, so
                    // messages appended to ClientQueue during SendMsg stay for the next pass.
                    int clientToolSendCount = this.chmlnServer.ClientQueue.Count;
                    for (int i = 0; i < clientToolSendCount; i++)
                        this.chmlnClient.SendMsg(this.chmlnServer.ClientQueue[i]);
                    this.chmlnServer.ClientQueue.RemoveRange(0, clientToolSendCount);
                }

//Server STEP 2
                if (this.client.HasReceivedData == true)
                {
                    // CMM responses go to the client object, which may fill its ServerQueue for
                    // step 3.
                    List<ChameleonCmmLib.Comms.TcpPacketIn> rxList = this.client.GetReceiveList();
                    int recvdCount = rxList.Count;
                    for (int i = 0; i < recvdCount; i++)
                    {
                        this.chmlnClient.ProcessCmmResponse(rxList[i].Packet);
                    }
                }

                //Client STEP 3
                if (this.chmlnClient.ServerQueue.Count > 0)
                {
                    // Same count-then-RemoveRange pattern as step 1b, handing client-produced
                    // messages to the server object's SendResponse.
                    int serverToolSendCount = this.chmlnClient.ServerQueue.Count;
                    for (int i = 0; i < serverToolSendCount; i++)
                        this.chmlnServer.SendResponse(this.chmlnClient.ServerQueue[i]);
                    this.chmlnClient.ServerQueue.RemoveRange(0, serverToolSendCount);
                }

                //Step 4: Send all commands in the tool queues
                int toolSendCount = 0;
                // The assignment inside the condition captures the count once; each entry's
                // RawAppResponseString is wrapped in a TcpPacketOut and queued on the server
                // socket.
                if ((toolSendCount = this.chmlnServer.AppQueue.Count) > 0)
                {
                    for (int i = 0; i < toolSendCount; i++)
                    {
                        this.server.AddOutPacket(new ChameleonCmmLib.Comms.TcpPacketOut(this.chmlnServer.AppQueue[i].RawAppResponseString));
                    }
                    this.chmlnServer.AppQueue.RemoveRange(0, toolSendCount);
                }




                int sendCount = 0;
                // Same pattern for CmmQueue, sending RawCmmCmdString onto the client socket.
                if ((sendCount = this.chmlnClient.CmmQueue.Count) > 0)
                {
                    for (int i = 0; i < sendCount; i++)
                    {
                        this.client.AddOutPacket(new ChameleonCmmLib.Comms.TcpPacketOut(this.chmlnClient.CmmQueue[i].RawCmmCmdString));
                    }
                    this.chmlnClient.CmmQueue.RemoveRange(0, sendCount);
                }

                //even if nothing has to be sent, give lower tasks a chance to do something
                System.Threading.Thread.Sleep(THREAD_SLEEP_IDLE);
                // Client idle work runs after a 5 ms sleep, then server idle work runs after
                // another.
                this.chmlnClient.IdleLoop();

                System.Threading.Thread.Sleep(THREAD_SLEEP_IDLE);
                this.chmlnServer.IdleLoop();

                System.Threading.Thread.Sleep(THREAD_SLEEP_LOOP);

                // Once the application side has sent anything, losing the CMM link ends the loop;
                // before that, a disconnected client does not stop it.
                if ((dataReceived == true) && (this.client.IsConnected == false))
                {
                    this.isThreadActive = false;
                }
            }

            // Runs after the loop exits for either reason; nulling both sockets afterwards allows
            // StartProcess to run again.
            this.client.Disconnect();
            this.server.Stop();

            this.client = null;
            this.server = null;
        }
    }

    /// <summary>
    /// Holds machine state shared by the manager and the protocol objects; the properties are plain
    /// fields, apart from the paired mode flags and the casting setters.
    /// </summary>
    public class ChmlnMachine : ChameleonCmmLib.Interfaces.IMachine
    {
        private List<IChmlnMessage> implementedMessageList = new List<IChmlnMessage>();
        public List<IChmlnMessage> ImplementedMessageList
        {
            get { return implementedMessageList; }
        }

        private bool isConnected = false;
        public bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        private bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; }
        }

        /// <summary>
        /// IsDccMode and IsManualMode are kept opposite: setting either one sets the other to its
        /// negation, so after any set exactly one is true; both are false until the first set.
        /// </summary>
        private bool isDccMode = false;
        public bool IsDccMode
        {
            get { return isDccMode; }
            set { isDccMode = value; isManualMode = !value; }
        }

        private bool isHomed = false;
        public bool IsHomed
        {
            get { return isHomed; }
            set { isHomed = value; }
        }

        private bool isAutoScales = false;
        public bool IsAutoScales
        {
            get { return isAutoScales; }
            set { isAutoScales = value; }
        }

        private bool isManualMode = false;
        public bool IsManualMode
        {
            get { return isManualMode; }
            set { isManualMode = value; isDccMode = !value; }
        }

        private bool isInitialized = false;
        public bool IsInitialized
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }

        private bool isError = false;
        public bool IsError
        {
            get { return isError; }
            set { isError = value; }
        }

        /// <summary>
        /// The position and point setters cast to the Utility types, so assigning an IPosition or
        /// IPoint of another class throws InvalidCastException, while null passes through.
        /// </summary>
        private ChameleonCmmLib.Utility.Position currentPosition = null;
        public ChameleonCmmLib.Interfaces.IPosition CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = (ChameleonCmmLib.Utility.Position)value; }
        }

        private ChameleonCmmLib.Utility.Position lastCommandedPosition = null;
        public ChameleonCmmLib.Interfaces.IPosition LastCommandedPosition
        {
            get { return lastCommandedPosition; }
            set { lastCommandedPosition = (ChameleonCmmLib.Utility.Position)value; }
        }
        private ChameleonCmmLib.Utility.Position lastReadPosition = null;
        public ChameleonCmmLib.Interfaces.IPosition LastReadPosition
        {
            get { return lastReadPosition; }
            set { lastReadPosition = (ChameleonCmmLib.Utility.Position)value; }
        }

        private ChameleonCmmLib.Utility.Point currentProbeOffsets = null;
        public ChameleonCmmLib.Interfaces.IPoint CurrentProbeOffsets
        {
            get { return currentProbeOffsets; }
            set { currentProbeOffsets = (ChameleonCmmLib.Utility.Point)value; }
        }

        private ChameleonCmmLib.Utility.RotationAngle currentAB = null;
        public ChameleonCmmLib.Utility.RotationAngle CurrentAB
        {
            get { return currentAB; }
            set { currentAB = value; }
        }

        /// <summary>
        /// Motion settings with no initializers, so each starts at zero until set.
        /// </summary>
        public double ActiveMoveSpeed { get; set; }
        public double ActiveTouchSpeed { get; set; }
        public double ActiveRetractDistance { get; set; }
        public double ActivePrehitDistance { get; set; }
        public double ActiveCheckDistance { get; set; }
        public int ScaleResolution { get; set; }
    }
}
