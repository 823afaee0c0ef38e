/*
 * Bridges an application speaking the LK packet protocol and a CMM client. It registers the LK
 * handlers and command codes and turns each application packet into a typed message. It
 * acknowledges the packet, forwards it to the CMM, and turns CMM results back into LK replies.
 * Replies leave only in answer to a "G" poll: polls that found nothing waiting are counted in
 * ReceivedG, and a later reply either uses one up and goes to AppQueue or waits in MessagesToApp.
 * Messages expecting a CMM result wait in UnsatisfiedMessagesToApp until SendResponse sees a
 * result of the same type, and IdleLoop adds a one-time machine status query once connected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Description of LkServer.
    /// </summary>
    public class LkServer : ChmlnServer
    {
        /// <summary>
        /// Check for a minimum length that encompasses all the header information for packets.  
        /// </summary>
        private const int MIN_PACKET_SIZE = 14;
        /// <summary>
        /// Messages forwarded to the CMM that still wait for a result; SendResponse matches them by
        /// message type alone, oldest first.
        /// </summary>
        private List<IChmlnMessage> unsatisfiedMessagesToApp = new List<IChmlnMessage>();
        private List<IChmlnMessage> UnsatisfiedMessagesToApp
        {
            get
            {
                return unsatisfiedMessagesToApp;
            }
        }
        /// <summary>
        /// Packed replies held back because no poll was waiting; each "G" moves the oldest one to
        /// AppQueue.
        /// </summary>
        private List<IChmlnMessage> messagesToApp = new List<IChmlnMessage>();
        private List<IChmlnMessage> MessagesToApp
        {
            get
            {
                return messagesToApp;
            }
        }
        /// <summary>
        /// Set once the idle-time machine status query has been queued, so it is sent only once per
        /// server instance.
        /// </summary>
        private bool sentHomeStausRequest = false;
        /// <summary>
        /// Most recent application packet handled. It stands in as the raw request for CMM results
        /// that carry none and as LastSentMessage on errors.
        /// </summary>
        private string LastReceivedPacket = null;
        /// <summary>
        /// Manual-hit request packet, kept until the CMM returns a measure in manual mode so the
        /// measure reply is packed against that request's counter.
        /// </summary>
        private string TakeHitRequestPacket = null;
        private bool WaitingForHit = false;
        /// <summary>
        /// Number of "G" polls that arrived with nothing queued; each reply sent straight to
        /// AppQueue uses one up.
        /// </summary>
        private int ReceivedG = 0;
        /// <summary>
        /// Set by a reset init command, a HOMED result or a homed machine status; together with
        /// IsHomed it allows rotation-angle reads.
        /// </summary>
        private bool LkResetReceived = false;
        /*
        * CONSTRUCTORS
        */

        /// <summary>
        /// Constructor.
        /// </summary>
        public LkServer()
            : base()
        {
            // A fresh machine object; SendResponse may later replace it with the one a machine
            // status result carries.
            Machine = new ChmlnMachine();
            // Implemented Messages
            ImplementedMessageList.Add(new LkHome());

            // ProcessAppCmd clones the first handler in this list whose IsMyMessage accepts a
            // packet, so list order decides which handler wins if codes overlap.
            ImplementedMessageList.Add(new LkInitCmm());
            ImplementedMessageList.Add(new LkMoveXYZ());
            ImplementedMessageList.Add(new LkMeasure());
            ImplementedMessageList.Add(new LkCancel());
            ImplementedMessageList.Add(new LkCmmParam(ICmmProperties.UNKNOWN));
            ImplementedMessageList.Add(new LkError());
            ImplementedMessageList.Add(new LkGetReadout());
            ImplementedMessageList.Add(new LkRotateAB());
            ImplementedMessageList.Add(new LkReadAB());
            ImplementedMessageList.Add(new LkSetMode());
            ImplementedMessageList.Add(new LkClearError());
            ImplementedMessageList.Add(new LkJogBoxKey());

            // Both settings are made before any packet is handled; the axis mapping is set on the
            // Position type rather than on one instance.
            Machine.ScaleResolution = 10000;
            Position.SetRotationAxes(Metrology.AXIS.YMINUS,Metrology.AXIS.XPLUS,Metrology.AXIS.ZPLUS);
            // The codes go into the shared LkCommands table that each handler's IsMyMessage
            // compares against, so packets match only after this constructor has run. Several
            // codes share one message type; for example, the init, ready and firmware codes all
            // map to INIT.
            LkCommands.MoveXYZCmd.CmdString = "5400";
            LkCommands.MoveXYZCmd.ID = ICmmMessageType.MOVEXYZ;
            LkCommands.MoveXYZCmdSpc.CmdString = "5401";
            LkCommands.MoveXYZCmdSpc.ID = ICmmMessageType.MOVEXYZ;
            LkCommands.MeasureCmd.CmdString = "1002";
            LkCommands.MeasureCmd.ID = ICmmMessageType.MEASURE;
            LkCommands.InitCmmCmd.CmdString = "8000";
            LkCommands.InitCmmCmd.ID = ICmmMessageType.INIT;
            LkCommands.GetReadyCmmCmd.CmdString = "2003";
            LkCommands.GetReadyCmmCmd.ID = ICmmMessageType.INIT;
            LkCommands.GetFirmwareVersionCmd.CmdString = "2015";
            LkCommands.GetFirmwareVersionCmd.ID = ICmmMessageType.INIT;
            LkCommands.HomeCmd.CmdString = "4028";
            LkCommands.HomeCmd.ID = ICmmMessageType.HOME;
            LkCommands.ClearErrorCmd.CmdString = "8001";
            LkCommands.ClearErrorCmd.ID = ICmmMessageType.CLEARERROR;
            LkCommands.ClearManualHitCmd.CmdString = "FFFF";
            LkCommands.ClearManualHitCmd.ID = ICmmMessageType.CLEARERROR;
            LkCommands.DccModeCmd.CmdString = "6001";
            LkCommands.DccModeCmd.ID = ICmmMessageType.SETDCCMODE;
            LkCommands.ManualHitCmd.CmdString = "2005";
            LkCommands.ManualHitCmd.ID = ICmmMessageType.GETMANUALHIT;
            LkCommands.ManualModeCmd.CmdString = "6000";
            LkCommands.ManualModeCmd.ID = ICmmMessageType.SETMANUALMODE;
            LkCommands.ReadPh9Cmd.CmdString = "2007";
            LkCommands.ReadPh9Cmd.ID  = ICmmMessageType.READROTATIONAB;
            LkCommands.ReadPositionCmd.CmdString = "2004";
            LkCommands.ReadPositionCmd.ID = ICmmMessageType.GETREADOUT;
            LkCommands.CancelCmd.CmdString = "0000";
            LkCommands.CancelCmd.ID = ICmmMessageType.RESET ;
            LkCommands.ResetCmd.CmdString = "2014";
            LkCommands.ResetCmd.ID = ICmmMessageType.RESET;
            LkCommands.RotatePh9Cmd.CmdString = "6006";
            LkCommands.RotatePh9Cmd.ID = ICmmMessageType.ROTATEAB;
            LkCommands.SetParamCmd.CmdString = "6002";
            LkCommands.SetParamCmd.ID = ICmmMessageType.SETPARAM;
            LkCommands.SetDccSpeedCmd.CmdString = "6016";
            LkCommands.SetDccSpeedCmd.ID = ICmmMessageType.SETMOVEPARAMS;
        }

        /*
        * PUBLIC FUNCTIONS 
        */

        /// <summary>
        /// This Processes an Application Command Input.
        /// A common message packet to send could have the form: "MachineSpecificCmd\Value\" where:
        /// "MachineSpecificCmd" = Command String, for example "triggerCapture" = Trigger ProbeMeasurement (measuring point).
        /// "\" = separator character.
        /// "Value" = Str first parameter that can be converted to double, integer, etc.
        /// "\" = separator character.
        /// Each process that responds back to the application must check the Received G Flag, if the flag is clear, the response should be queued.R
        /// Each time a G command is received, the server will check to see if the response is in the queue to send it out.  
        /// This allows for a pull only communication, and it is fairly common for commands to hang and time out and sometimes it requires repeated CTRL_Q's and CTRL_W's to clear the 
        /// Receive buffer.
        /// </summary>
        /// <param name="Input">String to parse, most often a measurement only concern.</param>
        /// <returns>If the input was parsed to be a command, true, if not false</returns>
        public override bool ProcessAppCmd(string Input)
        {
            bool commandFound = false;
            ICmmMessageType MsgType = ICmmMessageType.UNKNOWN;
            IChmlnServerMessage receivedMessage = null;
            // A "G" is a poll for the next reply, not a command: it is never acknowledged and the
            // method returns false for it.
            if (Input.Equals("G"))
            {
                // If a reply is waiting, the oldest goes out and the banked poll count drops by
                // one without going below zero. Otherwise the poll is banked so the next reply can
                // go out at once.
                if (MessagesToApp.Count > 0)
                {
                    lock (MessagesToApp)
                    {
                        Trace.TraceInformation("SVR.ProcessAppCmd(): Transfer msg from toApp->AppQueue of type:" + MessagesToApp[0].MessageType.ToString());
                        AppQueue.Add(MessagesToApp[0]);
                        MessagesToApp.RemoveAt(0);
                        ReceivedG = ReceivedG > 0 ? ReceivedG - 1 : 0;
                    }
                }
                else
                {
                    ReceivedG++;
                }
                return false;
            }
            // Short packets are dropped without an acknowledgement.
            if (Input.Length < MIN_PACKET_SIZE) return false; // Not a valid LK Packet, 
            // The template is cloned, and the clone, not the template, receives and unpacks the
            // packet; the search stops at the first match.
            foreach (IChmlnServerMessage MsgHandler in ImplementedMessageList)
            {
                if (MsgHandler.IsMyMessage(Input))
                {
                    MsgType = MsgHandler.MessageType;
                    receivedMessage = MsgHandler.Clone();
                    receivedMessage.RawAppCmdString = Input;
                    receivedMessage.UnpackRawAppInput();
                    commandFound = true;
                    break;
                }
            }
            if (commandFound)
            {
                switch (MsgType)
                {
                    case ICmmMessageType.MOVEXYZ:
                        // Recorded so that a later measure can derive its approach vector from the
                        // last move target.
                        Machine.LastCommandedPosition = ((LkMoveXYZ)receivedMessage).MovePosition;
                        break;
                    case ICmmMessageType.INIT:
                        LkInitCmm initCmm = (LkInitCmm)receivedMessage;
                        // The init message is given the tracked position, and a reset init also
                        // enables rotation-angle reads.
                        initCmm.CurrentPosition = Machine.CurrentPosition;
                        if (initCmm.IsReset)
                        {
                            LkResetReceived = true;
                        }
                        break;
                    case ICmmMessageType.MEASURE:
                        LkMeasure meas = (LkMeasure)receivedMessage;
                        // The measure was already unpacked during matching with a default last
                        // position, so it is unpacked again once the last move target is set. The
                        // cast requires the machine's last commanded position to be a Position.
                        meas.LastCommandedPosition = (Position)Machine.LastCommandedPosition;
                        meas.UnpackRawAppInput();
                        break;
                    case ICmmMessageType.SETPARAM:
                        LkCmmParam param = (LkCmmParam)receivedMessage;
                        // Only the AUTOSCALES property changes machine state here; other
                        // parameters are simply forwarded.
                        switch (param.Property)
                        {
                            case ICmmProperties.AUTOSCALES:
                                Machine.IsAutoScales = param.ValueBool;
                                break;
                        }
                        break;
                    case ICmmMessageType.CLEARERROR:
                        LkClearError ClearError = (LkClearError)receivedMessage;
                        ClearError.CurrentPosition = Machine.CurrentPosition;
                        // A manual-hit request arms WaitingForHit and keeps the packet so the
                        // CMM's later measure is answered against it. Any other clear-error
                        // cancels a pending hit.
                        if (ClearError.ManualHitRequest)
                        {
                            WaitingForHit = true;
                            TakeHitRequestPacket = Input;
                        }
                        else
                        {
                            WaitingForHit = false;
                            TakeHitRequestPacket = "";
                        }
                        break;
                    case ICmmMessageType.SETDCCMODE:
                        LkSetMode SetMode = (LkSetMode)receivedMessage;
                        SetMode.CurrentPosition = Machine.CurrentPosition;
                        // DCC and manual mode are kept as opposites, and entering DCC mode drops
                        // any pending manual hit.
                        Machine.IsDccMode = SetMode.DccMode;
                        Machine.IsManualMode = !Machine.IsDccMode;
                        if (Machine.IsDccMode)
                        {
                            WaitingForHit = false;
                            TakeHitRequestPacket = "";
                        }
                        Trace.TraceInformation("SVR.ProcessAppCmd(): Mode has been set to: " + (Machine.IsDccMode ? "DCC" : "Manual"));
                        break;
                    default:
                        break;

                }
            }
            else
            {
                Trace.TraceInformation("SVR.ProcessAppCmd(): App Cmd NOT Found, not Coded, Processing LkDummy: " + MsgType.ToString());
                // An unrecognised packet still gets a placeholder built from the tracked position,
                // so it is acknowledged and queued like the others, though the method returns
                // false for it.
                receivedMessage = new LkDummy(Machine.CurrentPosition);
                receivedMessage.RawAppCmdString = Input;
            }

            if (receivedMessage != null)
            {
                Trace.TraceInformation("SVR.ProcessAppCmd(): Found msg of type: " + receivedMessage.MessageType.ToString());
                LkAck Ack = new LkAck(Input);
                // The acknowledgement goes straight to AppQueue, ahead of any reply, without
                // waiting for a poll.
                AppQueue.Add(Ack); //Acknowledge the Input Message ASAP.
                // Messages for the CMM go to the client queue, and those needing a result are also
                // kept as unsatisfied. Only messages that skip the CMM are answered from here.
                if (receivedMessage.Svr_NeedsCmmSend)
                {
                    Trace.TraceInformation("SVR.ProcessAppCmd(): Sending msg to CMM of type: " + receivedMessage.MessageType.ToString());
                    ClientQueue.Add(receivedMessage);
                    if (receivedMessage.Svr_NeedsCmmResponse)
                    {
                        UnsatisfiedMessagesToApp.Add(receivedMessage);
                        Trace.TraceInformation("SVR.ProcessAppCmd(): Adding to Unsatisfied queue msg of type:" + receivedMessage.MessageType.ToString());
                    }
                }
                else if (receivedMessage.Svr_NeedsResponseToApp)
                {
                    Trace.TraceInformation("SVR.ProcessAppCmd(): Responding to app Only message type of: " + receivedMessage.MessageType.ToString());
                    receivedMessage.PackRawOutput2App();
                    // Like a reply from the controller, it goes out at once against a waiting poll.
                    if (ReceivedG > 0)
                    {
                        AppQueue.Add(receivedMessage);
                        ReceivedG--;
                    }
                    else
                    {
                        MessagesToApp.Add(receivedMessage);
                    }
                }

                // Remembered for CMM results that carry no raw request and for error replies.
                LastReceivedPacket = Input;

            }
            return commandFound;
        }

        /// <summary>
        /// This Sends a Response based on the .NeedsAckToApp, .NeedsResponseToApp, .NeedsToClient
        /// Data Structures.
        /// This function checks a message that is received from
        /// the CMM to determine the corresponding protocol response
        /// that this server returns to the PC Application Software.
        /// Each individual machine will have a special requirement as per the individual implementations. 
        /// Also, different groups of machines from the same vendor might have their own requirements.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool SendResponse(IChmlnMessage msg)
        {
            // This flag is never set to true on any path through the method.
            bool sendResponseSuccess = false;
            bool matchedMsgStatusFlag = false;
            IChmlnServerMessage msgToRemove = null;
            IChmlnServerMessage responseMessageToApp = null;
            Trace.TraceInformation("SVR.SendResponse(): UnsatisfiedQueue Count: " + UnsatisfiedMessagesToApp.Count);
            // Only the first unsatisfied message of the same type is removed, so with two pending
            // measures the older one is cleared.
            foreach (IChmlnServerMessage unsatisfiedMessage in UnsatisfiedMessagesToApp)
            {
                if (unsatisfiedMessage.MessageType == msg.MessageType)
                {
                    Trace.TraceInformation("SVR.SendResponse(): Found response from Client in Unsatisfied queue of type: " + unsatisfiedMessage.MessageType);
                    msgToRemove = unsatisfiedMessage;
                    matchedMsgStatusFlag = true;
                    break; // Don't remove the unsattisfied from the loop - Modifies an enumerator;
                }
            }
            if (matchedMsgStatusFlag)
            {
                UnsatisfiedMessagesToApp.Remove(msgToRemove);
                if (UnsatisfiedMessagesToApp.Count > 0)
                {
                    Trace.TraceInformation("SVR.SendResponse(): One message left on Unsatisfied queue of type: " + UnsatisfiedMessagesToApp[0].MessageType);
                }
            }
            // A result with an empty raw request borrows the last application packet, whose
            // counter the reply then reuses.
            if (msg.RawAppCmdString.Equals(String.Empty))
            {
                //msg is a non restricted type with same raw form as app messages.
                msg.RawAppCmdString = LastReceivedPacket;
            }
            //Types needing special handling and parsing
            switch (msg.MessageType)
            {
                case ICmmMessageType.JOGBOXKEY:
                    responseMessageToApp = new LkJogBoxKey((JogBoxKey)msg);
                    JogBoxKey key = (JogBoxKey)msg;
                    // A jog-box key result updates the tracked position from the position it
                    // reports.
                    Machine.CurrentPosition = key.ReadPosition;
                    break;
                case ICmmMessageType.ERROR:
                    responseMessageToApp = new LkError((Error)msg) { LastSentMessage = LastReceivedPacket };
                    // An error drops every unsatisfied message, so later results are not matched
                    // against commands issued before it.
                    UnsatisfiedMessagesToApp.Clear();
                    break;
                case ICmmMessageType.MOVEXYZ:
                    responseMessageToApp = new LkMoveXYZ((MoveXYZ)msg);
                    // After a move, the tracked position becomes the move target carried by the
                    // result.
                    Machine.CurrentPosition = ((MoveXYZ)responseMessageToApp).MovePosition;
                    break;
                case ICmmMessageType.MEASURE:
                    // In manual mode, a pending hit request becomes the raw request, so the
                    // measure reply is packed under that request's counter; the pending hit is
                    // then cleared.
                    if (Machine.IsManualMode && WaitingForHit)
                    {
                        msg.RawAppCmdString = TakeHitRequestPacket;
                        TakeHitRequestPacket = "";
                        WaitingForHit = false;
                    }
                    responseMessageToApp = new LkMeasure((Measure)msg);
                    break;
                case ICmmMessageType.INIT:
                    responseMessageToApp = new LkInitCmm((InitCmm)msg);
                    // The first init result marks the machine initialized and queues a machine
                    // status query. The query has no raw request and sends no reply to the
                    // application, but it still waits as unsatisfied.
                    if (!Machine.IsInitialized)
                    {
                        Machine.IsInitialized = true;
                        LkCmmParam QueryCmmCmd = new LkCmmParam(ICmmProperties.MACHINE, ICmmOperation.GET);
                        QueryCmmCmd.RawAppCmdString = "";
                        QueryCmmCmd.Svr_NeedsResponseToApp = false;
                        ClientQueue.Add(QueryCmmCmd); //when the message alters the machine status!
                        UnsatisfiedMessagesToApp.Add(QueryCmmCmd);
                    }
                    break;
                case ICmmMessageType.HOME:
                    responseMessageToApp = new LkHome((Home)msg);
                    Machine.IsHomed = true;
                    break;
                case ICmmMessageType.SETPARAM:
                    responseMessageToApp = new LkCmmParam((CmmParam)msg);
                    CmmParam cmm = (CmmParam)responseMessageToApp;
                    switch (cmm.Property)
                    {
                        case ICmmProperties.MACHINE: //when the message alters the machine status!
                            // The whole machine object is replaced by the one in the result, so
                            // later reads of Machine use the object the CMM returned.
                            Machine = cmm.Machine;
                            if (Machine.IsHomed)
                            {
                                LkResetReceived = true;
                            }
                            break;
                        case ICmmProperties.HOMED:  //when the message alters the machine status!
                            Machine.IsHomed = cmm.ValueBool;
                            // Any HOMED result, true or false, sets LkResetReceived.
                            LkResetReceived = true;
                            break;
                    }
                    break;
                case ICmmMessageType.ROTATEAB:
                    responseMessageToApp = new LkRotateAB((RotateAB)msg);
                    ((LkRotateAB)responseMessageToApp).currentPosition = Machine.CurrentPosition;
                    // The reply reports the tracked position, and the rotated-to angles become the
                    // machine's current AB.
                    Machine.CurrentAB = ((LkRotateAB)responseMessageToApp).AngleToRotate;
                    break;
                case ICmmMessageType.READROTATIONAB:
                    // Angle reads are answered only after a reset or homing; otherwise a soft
                    // NOT_INITIALIZED error reply is built for the same request.
                    if(LkResetReceived || Machine.IsHomed){
                        responseMessageToApp = new LkReadAB((ReadAB)msg);
                        ReadAB readAB = (ReadAB)msg;
                        Machine.CurrentAB = readAB.AnglesAB;
                    }else{
                        responseMessageToApp = new LkError () {
                            RawAppCmdString = msg.RawAppCmdString,
                            ErrorData = new ErrorInfo (IErrorCode.NOT_INITIALIZED,IErrorLevel.SOFTERROR),
                            LastSentMessage=msg.RawAppCmdString
                        };
                    }
                    break;
                // A readout is answered and stored only once homed; otherwise a soft NOT_HOMED
                // error reply is built instead.
                case ICmmMessageType.GETREADOUT:if(Machine.IsHomed){
                        responseMessageToApp = new LkGetReadout((GetReadout)msg);
                        GetReadout cmmReadOut = (GetReadout)msg;
                        Machine.CurrentPosition = cmmReadOut.Readout;
                    }else{
                        responseMessageToApp = new LkError () {
                            LastSentMessage = LastReceivedPacket,
                            RawAppCmdString=msg.RawAppCmdString,
                            ErrorData=new ErrorInfo(IErrorCode.NOT_HOMED,IErrorLevel.SOFTERROR)
                        };
                    }
                    break;
                case ICmmMessageType.CANCEL:
                    responseMessageToApp = new LkCancel((Cancel)msg);
                    break;
                case ICmmMessageType.CLEARERROR:
                    responseMessageToApp = new LkClearError((ClearError)msg);
                    ((LkClearError)responseMessageToApp).CurrentPosition = Machine.CurrentPosition;
                    break;
                case ICmmMessageType.SETDCCMODE:
                    responseMessageToApp = new LkSetMode((SetMode)msg);
                    ((LkSetMode)responseMessageToApp).CurrentPosition = Machine.CurrentPosition;
                    break;
            }
            // Result types not handled above leave this null and send nothing to the application.
            if (responseMessageToApp != null)
            {
                if (responseMessageToApp.Svr_NeedsResponseToApp)
                {
                    responseMessageToApp.PackRawOutput2App();
                    // An unsolicited reply goes out at once without using a banked poll. A
                    // solicited one uses a banked poll if there is one, else it waits in
                    // MessagesToApp.
                    if (ReceivedG > 0 || responseMessageToApp.IsUnsolicited)
                    {
                        Trace.TraceInformation("SVR.SendResponse(): Adding Client msg to AppQueue of type: " + responseMessageToApp.MessageType);
                        AppQueue.Add(responseMessageToApp);
                        if (!responseMessageToApp.IsUnsolicited)
                        {
                            ReceivedG = ReceivedG > 0 ? ReceivedG - 1 : 0;
                        }
                    }
                    else
                    {
                        Trace.TraceInformation("SVR.SendResponse(): Adding Client msg to Message list of type." + responseMessageToApp.MessageType);
                        MessagesToApp.Add(responseMessageToApp);
                    }
                }
            }

            return sendResponseSuccess;
        }

        /// <summary>
        /// This Function will be called continuously when there is nothing else happening. 
        /// </summary>
        /// <returns></returns>
        public override bool IdleLoop()
        {
            // Once the machine reports connected, a single machine status query is queued to the
            // CMM and kept as unsatisfied. It asks for no reply to the application.
            if (!sentHomeStausRequest && Machine.IsConnected)
            {
                LkCmmParam homedCmd = new LkCmmParam(ICmmProperties.MACHINE, ICmmOperation.GET);
                homedCmd.Svr_NeedsResponseToApp = false;
                ClientQueue.Add(homedCmd); //when the message alters the machine status!
                UnsatisfiedMessagesToApp.Add(homedCmd);
                sentHomeStausRequest = true;
            }
            return false;
        }

    }
}
