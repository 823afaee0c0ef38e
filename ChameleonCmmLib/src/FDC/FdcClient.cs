/*
 * Translates application messages into commands for the CMM controller and matches the
 * controller's text replies back to them. SendMsg clones a registered prototype for the message
 * type, packs its raw command and routes it through SendToCmm. SendToCmm sends at once only when
 * no earlier command awaits a reply, and otherwise holds the message in MessagesToCmm.
 * ProcessCmmResponse pairs each incoming line with the pending message or, failing that, with a
 * prototype as an unsolicited message. It then updates the shared Machine state and forwards
 * results to ServerQueue. IdleLoop, called repeatedly, sends a startup sequence once, releases
 * held messages one at a time, runs the security exchange after enough commands and polls
 * readouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.FDC
{
    public class FdcClient : ChmlnClient
    {
        /// <summary>
        /// Counts IdleLoop passes since the last automatic readout poll; a poll needs at least 5,
        /// so with autoscales on one goes out on at most every fifth idle pass.
        /// </summary>
        private int IdleCounter = 0;
        /// <summary>
        /// Set after the first IdleLoop pass has sent the init, clear-error and homed-query
        /// sequence, so that sequence goes out only once per client instance.
        /// </summary>
        private bool SentHomeStatusRequest = false;
        /// <summary>
        /// Last readout reported to the server, used to drop unsolicited readouts that barely
        /// differ from it; null until the first readout is accepted, so the first one always
        /// passes.
        /// </summary>
        private IPosition LastUpdatedScales = null;
        /// <summary>
        /// Per-axis tolerance for that comparison, in the same units as the readout values.
        /// </summary>
        private double ScalesDiff = 0.05;
        /// <summary>
        /// Counts messages put on CmmQueue through SendToCmm; once above
        /// FdcSecurity.MAX_CMM_COMMANDS, IdleLoop starts a security exchange, and only a SET
        /// security reply resets it to 0. Several paths push it past the limit to trigger the
        /// exchange early.
        /// </summary>
        private int CmmCommandCounter = 0;
        /// <summary>
        /// True from sending the security GET until its SET reply or a CMM error, so only one
        /// exchange is started at a time.
        /// </summary>
        private bool WaitingOnSecurity = false;
        /// <summary>
        /// Sent messages still waiting for a CMM reply; SendToCmm adds to it only when it is empty,
        /// so it holds at most one entry.
        /// </summary>
        private List<IChmlnMessage> _unsatisfiedMessagesToCmm = new List<IChmlnMessage>();
        private List<IChmlnMessage> UnsatisfiedMessagesToCmm {get{return _unsatisfiedMessagesToCmm;}}
        /// <summary>
        /// Messages held back because a reply was pending or, for new commands, others were already
        /// held; IdleLoop releases them first in, first out.
        /// </summary>
        private List<IChmlnMessage> MessagesToCmm = new List<IChmlnMessage>();

        /// <summary>
        /// Registers one prototype per supported message type. Both lookups in this class take the
        /// first match in this order, so for replies FdcHome, which claims any text containing
        /// "%\r\n", is tried before the rest.
        /// </summary>
        public FdcClient()
        {
            ImplementedMessageList.Add(new FdcHome());
            ImplementedMessageList.Add(new FdcInitCmm());
            ImplementedMessageList.Add(new FdcMoveXYZ());
            ImplementedMessageList.Add(new FdcMeasure());
            ImplementedMessageList.Add(new FdcCancel());
            ImplementedMessageList.Add(new FdcClearError());
            ImplementedMessageList.Add(new FdcError());
            ImplementedMessageList.Add(new FdcGetReadout());
            ImplementedMessageList.Add(new FdcRotateAB());
            ImplementedMessageList.Add(new FdcReadAB());
            ImplementedMessageList.Add(new FdcSetMode());
            ImplementedMessageList.Add(new FdcSecurity(ICmmOperation.UNKNOWN));
            ImplementedMessageList.Add(new FdcCmmParam(ICmmProperties.UNKNOWN));
            ImplementedMessageList.Add(new FdcJogBoxKey());
        }

        /// <summary>
        /// Returns true only when the command was handed to SendToCmm, whether sent or held. When
        /// nothing goes to the CMM but the server expects an answer, a "%" reply is queued for the
        /// server at once so it is not left waiting.
        /// </summary>
        public override bool SendMsg(IChmlnMessage iMsg)
        {
            bool retVal = false;
            IChmlnClientMessage clntMsg = null;
            Trace.TraceInformation("CLNT.SendMsg(): received Msg to Send to Cmm: " + iMsg.MessageType.ToString());
            //get a new clientMessage based on the messageType
            foreach (IChmlnClientMessage oMsg in ImplementedMessageList)
            {
                // Clone builds the FDC message from the app message, and that subclass packs its
                // own raw command text and decides whether it must be sent.
                if (oMsg.MessageType == iMsg.MessageType)
                {
                    clntMsg = oMsg.Clone(iMsg);
                    clntMsg.Svr_NeedsCmmResponse = true;
                    clntMsg.PackRawOutput2Cmm();
                    retVal = clntMsg.Clnt_NeedsSendToCmm;
                    break;
                }
            }
            switch (iMsg.MessageType)
            {
                case ICmmMessageType.INIT:
                    // INIT is skipped once the machine is homed; the server still gets a "%" reply
                    // further down.
                    if (Machine.IsHomed)
                    {
                        retVal = false;
                    }
                    break;
                case ICmmMessageType.SETDCCMODE:
                    if (Machine.IsInitialized == false)
                    {
                        // Done only on the first SETDCCMODE; IsInitialized also gates the
                        // automatic readout poll in IdleLoop.
                        Machine.IsInitialized = true;
                        //bit of a hack.
                        //when the FDC gets its 1st setdccmode on a connection, it sends 
                        //back a success setDCC message and the  'GetHomed'. So we kind of need to
                        //respond to that 1st GetHomed a bit early, or we'll get an error back 
                        //saying ["need setmode dcc"] - so just go ahead and send it ourselves..
                        FdcCmmParam getHomedMsg = new FdcCmmParam(ICmmProperties.HOMED, ICmmOperation.GET);
                        getHomedMsg.PackRawOutput2Cmm();
                        getHomedMsg.Svr_NeedsCmmResponse = false;
                        // This homed query goes straight onto CmmQueue, not through SendToCmm, so
                        // it is neither counted nor tracked as awaiting a reply, and its false
                        // server flag keeps its result away from the server.
                        CmmQueue.Add(getHomedMsg);
                        //hack - control security msg from here - get it out ASAP - this way it get sent
                        //to the CMM before anything gets sent out of turn 
                        CmmCommandCounter = FdcSecurity.MAX_CMM_COMMANDS + 1;
                    }
                    break;
                case ICmmMessageType.SETPARAM:
                    // The cast relies on the prototype lookup having found FdcCmmParam; the
                    // autoscales setting is mirrored into Machine before sending, so IdleLoop's
                    // polling follows it at once.
                    FdcCmmParam fdcCmmParam = (FdcCmmParam)clntMsg;
                    switch(fdcCmmParam.Property)
                    {
                        case ICmmProperties.AUTOSCALES:
                            Machine.IsAutoScales = fdcCmmParam.ValueBool;
                            break;
                        case ICmmProperties.MACHINE:
                            fdcCmmParam.Machine = this.Machine;
                            break;
                    }
                    // Every SETPARAM message, not only MACHINE, gets a reference to this client's
                    // Machine.
                    fdcCmmParam.Machine = this.Machine;
                    break;
                default:
                    break;
            }
            // A missing prototype or an empty packed command means nothing can be sent, whatever
            // the subclass reported.
            if (clntMsg == null || (clntMsg.RawCmmCmdString.Equals(String.Empty)))
            {
                retVal = false;
            }
            if (retVal == true)
            {
                Trace.TraceInformation("CLNT.SendMsg(): Sending Msg to cmm of type: " + clntMsg.MessageType.ToString());
                // isNewCommand is true so a new command cannot jump ahead of messages already
                // held.
                SendToCmm(clntMsg, true);
                // A command that gets no reply from the CMM never reaches ProcessCmmResponse, so
                // the server is answered now with the original app message carrying "%".
                if (clntMsg.Clnt_NeedsResponseFromCmm == false && clntMsg.Svr_NeedsCmmResponse == true)
                {
                    Trace.TraceInformation("CLNT.SendMsg(): Received msg with expected response and NO Response from CMM!");
                    iMsg.RawCmmResponseString = "%";
                    ServerQueue.Add(iMsg);
                }
            }
            else
            {
                if (clntMsg != null)
                {
                    // Here the clone, not the app message, goes back to the server with "%".
                    if (clntMsg.Svr_NeedsCmmResponse == true)
                    {
                        Trace.TraceInformation("CLNT.SendMsg(): Received msg with expected response and NO CMD to CMM!");
                        clntMsg.RawCmmResponseString = "%";
                        ServerQueue.Add(clntMsg);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only when the line matched a message whose type is handled in the switch
        /// below; matched types in the final case group return false but are still forwarded if the
        /// server expects them. An unmatched line is dropped.
        /// </summary>
        public override bool ProcessCmmResponse(string Input)
        {
            bool retVal = false;
            ICmmMessageType expectedResponseType = ICmmMessageType.UNKNOWN;
            IChmlnClientMessage clntMsg = null;
            Trace.TraceInformation("CLNT.ProcessCmmResponse(): Received from CMM: " + Input);
            Trace.TraceInformation("CLNT.ProcessCmmResponse(): Unsatisfied queue Count: " + UnsatisfiedMessagesToCmm.Count);
            // The pending message is checked first so a reply is tied to the command that asked
            // for it; it is removed once matched.
            foreach (IChmlnClientMessage unsatMsg in UnsatisfiedMessagesToCmm)
            {
                if (unsatMsg.IsMyResponse(Input))
                {
                    expectedResponseType = unsatMsg.MessageType;
                    clntMsg = unsatMsg;
                    retVal = true;
                    Trace.TraceInformation("CLNT.ProcessCmmResponse(): Found msg in Unsatisfied queue of type: " + clntMsg.MessageType.ToString());
                    Trace.TraceInformation("CLNT.ProcessCmmResponse(): Found msg in Unsatisfied queue SVR_NeedsCmmResponse == " + clntMsg.Svr_NeedsCmmResponse.ToString());
                    break;
                }
            }
            if(retVal)
            {
                UnsatisfiedMessagesToCmm.Remove(clntMsg);
            }
            if (retVal == false)
            {
                // Otherwise the first prototype, in constructor order, that recognises the text
                // yields a fresh clone flagged unsolicited.
                foreach (IChmlnClientMessage oMsg in ImplementedMessageList)
                {
                    if (oMsg.IsMyResponse(Input))
                    {
                        expectedResponseType = oMsg.MessageType;
                        retVal = true;
                        clntMsg = oMsg.Clone();
                        clntMsg.IsUnsolicited = true; //if we unexpectedly got this response, then it must be unsolicited
                        Trace.TraceInformation("CLNT.ProcessCmmResponse(): Found msg in Unsolicited of type: " + clntMsg.MessageType.ToString());
                        break;
                    }
                }
            }
            if (clntMsg != null)
            {
                // Parsing happens before the switch, which reads the parsed fields; an exception
                // thrown while parsing leaves this method.
                clntMsg.RawCmmResponseString = Input;
                clntMsg.UnpackRawCmmResponse();
            }
            if (retVal == true)
            {
                switch (expectedResponseType)
                {
                    case ICmmMessageType.SETDCCMODE:
                        break;
                    case ICmmMessageType.SETPARAM:
                        FdcCmmParam fdcCmmParam = (FdcCmmParam)clntMsg;
                        switch(fdcCmmParam.Property)
                        {
                            case ICmmProperties.HOMED:
                                // An unsolicited homed report while not yet connected marks the
                                // link as up; the message is still forwarded to the server, but
                                // with no ack or response to the app.
                                if (fdcCmmParam.IsUnsolicited && !Machine.IsConnected)
                                {
                                    Machine.IsConnected = true;
                                    fdcCmmParam.Svr_NeedsCmmResponse = true;
                                    fdcCmmParam.Svr_NeedsAckToApp = false;
                                    fdcCmmParam.Svr_NeedsResponseToApp = false;
                                }
                                // Every homed reply refreshes IsHomed and marks the link
                                // connected.
                                Machine.IsHomed = fdcCmmParam.ValueBool;
                                Machine.IsConnected = true;
                                break;
                        }
                        fdcCmmParam.Machine = this.Machine;
                        break;
                    case ICmmMessageType.ERROR:
                        // A security challenge forces the next IdleLoop pass to start a security
                        // exchange and is not forwarded, since clntMsg set to null skips the
                        // server step.
                        FdcError fdcErrorReceived = (FdcError)clntMsg;
                        //special case for Security Challenge error
                        if (fdcErrorReceived.ErrorData.ErrorCode == IErrorCode.SECURITY_CHALLENGE)
                        {
                            CmmCommandCounter = FdcSecurity.MAX_CMM_COMMANDS + 1;
                            clntMsg = null; //don't send any security errors to the APP - Just suppress it
                            break;
                        }
                        //Errors from the CMM clear all queues and end a pending security round
                        UnsatisfiedMessagesToCmm.Clear();
                        WaitingOnSecurity = false;
                        //to keep things moving, we need to clear the error
                        FdcClearError errorClearMsg = new FdcClearError();
                        errorClearMsg.PackRawOutput2Cmm();
                        errorClearMsg.Svr_NeedsCmmResponse = false;
                        // Because the pending list was just emptied, this clear-error is sent at
                        // once rather than held. Held messages in MessagesToCmm stay and go out on
                        // later idle passes.
                        SendToCmm(errorClearMsg);
                        break;
                    case ICmmMessageType.HOME:
                        // A home reply also counts as initialised, which enables automatic readout
                        // polling.
                        Machine.IsHomed = true;
                        Machine.IsInitialized = true;
                        break;
                    case ICmmMessageType.MOVEXYZ:
                        // Position is taken from the target carried in the message, not from a
                        // readout.
                        Machine.CurrentPosition = ((MoveXYZ)clntMsg).MovePosition;
                        break;
                    case ICmmMessageType.INIT:
                        // After an INIT reply, a clear-error and a homed query follow; if the
                        // clear-error awaits a reply, the query is held in MessagesToCmm until
                        // that reply arrives.
                        FdcClearError clearTheErrorMsg = new FdcClearError();
                        clearTheErrorMsg.PackRawOutput2Cmm();
                        clearTheErrorMsg.Svr_NeedsCmmResponse = false;
                        SendToCmm(clearTheErrorMsg);
                        FdcCmmParam getHomedMsg = new FdcCmmParam(ICmmProperties.HOMED, ICmmOperation.GET);
                        getHomedMsg.PackRawOutput2Cmm();
                        getHomedMsg.Svr_NeedsCmmResponse = false;
                        SendToCmm(getHomedMsg);
                        break;
                    case ICmmMessageType.ROTATEAB:
                        RotateAB rabMsg = (RotateAB)clntMsg;
                        Machine.CurrentAB = rabMsg.AngleToRotate;
                        break;
                    case ICmmMessageType.READROTATIONAB:
                        ReadAB readABMsg = (ReadAB)clntMsg;
                        Machine.CurrentAB = readABMsg.AnglesAB;
                        break;
                    case ICmmMessageType.GETREADOUT:
                        // Only unsolicited readouts are filtered. Example: last (10.00, 5.00,
                        // 2.00) and new (10.03, 5.01, 1.98) differ by less than 0.05 on every
                        // axis, so the new one is dropped; a new X of 10.06 differs by 0.06 and is
                        // kept.
                        if(clntMsg.IsUnsolicited && LastUpdatedScales != null)
                        {
                            //When there is any motion, the readouts jump... 
                            //compensate here for Unsolicited messages
                            IPosition posOld = LastUpdatedScales;
                            IPosition posNew = ((GetReadout)clntMsg).Readout;
                            if ((Math.Abs(posOld.PosX - posNew.PosX) < ScalesDiff) &&
                                (Math.Abs(posOld.PosY - posNew.PosY) < ScalesDiff) &&
                                (Math.Abs(posOld.PosZ - posNew.PosZ) < ScalesDiff))
                            {
                                clntMsg = null;
                            }
                        }
                        if(clntMsg != null)
                        {
                            // An accepted readout updates both Machine.CurrentPosition and the
                            // comparison base, so drift is measured from the last reported value,
                            // not from each poll.
                            LastUpdatedScales = Machine.CurrentPosition = ((GetReadout)clntMsg).Readout;
                        }
                        break;
                    case ICmmMessageType.SECURITY:
                        FdcSecurity fdcSecurity = (FdcSecurity)clntMsg;
                        // The GET reply's data builds the SET that answers it; that SET is an
                        // internal message whose reply is not forwarded to the server.
                        if (fdcSecurity.Operation == ICmmOperation.GET)
                        {
                            FdcSecurity setSecurityMsg = new FdcSecurity(fdcSecurity, ICmmOperation.SET);
                            setSecurityMsg.PackRawOutput2Cmm();
                            setSecurityMsg.IsUnsolicited = true;
                            setSecurityMsg.Svr_NeedsCmmResponse = false;
                            SendToCmm(setSecurityMsg);
                        }
                        else if (fdcSecurity.Operation == ICmmOperation.SET)
                        {
                            // The SET reply ends the exchange and restarts the command count.
                            CmmCommandCounter = 0;
                            WaitingOnSecurity = false;
                        }
                        break;
                    case ICmmMessageType.MOVEALL:
                    case ICmmMessageType.MOVECIRCULAR:
                    case ICmmMessageType.MEASURE:
                    case ICmmMessageType.CANCEL:
                    case ICmmMessageType.CLEARERROR:
                    case ICmmMessageType.SETSTATE:
                    default:
                        // These types need no state change here; returning false reports that,
                        // while forwarding still depends on Svr_NeedsCmmResponse.
                        retVal = false;
                        break;
                }
            }
            // Only messages flagged as expected by the server are passed on; internally built
            // messages set the flag to false, so their replies stop here.
            if ((clntMsg != null) && clntMsg.Svr_NeedsCmmResponse == true)
            {
                Trace.TraceInformation("CLNT.ProcessCmmResponse(): Sending to Server Message of type: " + clntMsg.MessageType.ToString());
                ServerQueue.Add(clntMsg);
            }
            return retVal;
        }

        /// <summary>
        /// After the one-time startup sequence, each call does at most one of the security,
        /// held-message and readout steps, in that priority; the return value tells the caller
        /// whether anything was sent or queued.
        /// </summary>
        public override bool IdleLoop()
        {
            bool didSomething = false;
            IdleCounter++;
            // The startup messages go through SendToCmm like any other, so those behind one that
            // awaits a reply are held and released on later passes.
            if (!SentHomeStatusRequest)
            {
                FdcInitCmm initMsg = new FdcInitCmm();
                initMsg.PackRawOutput2Cmm();
                initMsg.IsUnsolicited = true;
                initMsg.Svr_NeedsCmmResponse = false;
                SendToCmm(initMsg);
                FdcClearError errorClearMsg = new FdcClearError();
                errorClearMsg.PackRawOutput2Cmm();
                errorClearMsg.IsUnsolicited = true;
                errorClearMsg.Svr_NeedsCmmResponse = false;
                SendToCmm(errorClearMsg);
                FdcCmmParam getHomedMsg = new FdcCmmParam(ICmmProperties.HOMED, ICmmOperation.GET);
                getHomedMsg.PackRawOutput2Cmm();
                getHomedMsg.IsUnsolicited = true;
                getHomedMsg.Svr_NeedsCmmResponse = false;
                SendToCmm(getHomedMsg);
                SentHomeStatusRequest = true;
                didSomething = true;
            }
            // The security request takes priority over held messages so it goes ahead of further
            // commands; WaitingOnSecurity stops it from being repeated while the exchange runs.
            if (CmmCommandCounter > FdcSecurity.MAX_CMM_COMMANDS && WaitingOnSecurity == false)
            {
                FdcSecurity fdcSecurity = new FdcSecurity(ICmmOperation.GET);
                fdcSecurity.PackRawOutput2Cmm();
                WaitingOnSecurity = true;
                fdcSecurity.IsUnsolicited = true;
                fdcSecurity.Svr_NeedsCmmResponse = false;
                Trace.TraceInformation("CLNT.IdleLoop(): Sending Security request msg to cmm:");
                SendToCmm(fdcSecurity);
                didSomething = true;

            }
            else if (MessagesToCmm.Count > 0 && UnsatisfiedMessagesToCmm.Count == 0)
            {
                Trace.TraceInformation("CLNT.IdleLoop(): Sending ToCmm. Count is: " + MessagesToCmm.Count.ToString());
                // Held messages leave only when no reply is pending, one per pass in arrival
                // order; with isNewCommand false, SendToCmm then sends it directly.
                IChmlnMessage msgToSend = MessagesToCmm[0];
                MessagesToCmm.RemoveAt(0);
                SendToCmm(msgToSend);
                didSomething = true;
            }
            else if ((Machine.IsInitialized == true) && (UnsatisfiedMessagesToCmm.Count == 0) &&
                Machine.IsAutoScales == true && (MessagesToCmm.Count == 0) && IdleCounter >= 5)
            {
                // With autoscales on, nothing pending or held and at least 5 idle passes since the
                // last poll, a readout is requested as unsolicited, and its reply goes through the
                // GETREADOUT filtering.
                FdcGetReadout readoutMsg = new FdcGetReadout();
                readoutMsg.PackRawOutput2Cmm();
                readoutMsg.IsUnsolicited = true;
                SendToCmm(readoutMsg);
                IdleCounter = 0;
                didSomething = true;
            }
            return didSomething;
        }

        /// <summary>
        /// Sends now if nothing awaits a reply and, for a new command, nothing is held ahead of it;
        /// otherwise holds the message. Every message actually sent counts toward the security
        /// limit, including ones needing no reply.
        /// </summary>
        private void SendToCmm(IChmlnMessage msg, bool isNewCommand = false)
        {
            if (UnsatisfiedMessagesToCmm.Count == 0 && (!isNewCommand || MessagesToCmm.Count == 0))
            {
                if (msg.Clnt_NeedsResponseFromCmm == true)
                {
                    // Since a message joins the pending list only when the list is empty, at most
                    // one message awaits a reply at any time.
                    UnsatisfiedMessagesToCmm.Add(msg);
                    Trace.TraceInformation("CLNT.SendToCmm(): Sent msg needs response. Adding to Unsatisfied queue.");
                }                
                CmmQueue.Add(msg);
                CmmCommandCounter++;
                Trace.TraceInformation("CLNT: SendToCmm(): " + msg.RawCmmCmdString);
            }
            else
            {
                MessagesToCmm.Add(msg);
            }
        }

    }
}
