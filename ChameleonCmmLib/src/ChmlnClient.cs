/*
 * Abstract base for the CMM-side protocol object. It owns its own ChmlnMachine and two lists:
 * CmmQueue for commands bound to the CMM socket and ServerQueue for messages bound to the server
 * object, both drained by ChameleonManager each pass. Subclasses supply response parsing, message
 * sending and idle work.
 */
using System.Collections.Generic;
using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib
{
    public abstract class ChmlnClient : IChmlnClient
    {
        /// <summary>
        /// Created here and exposed read-only, so subclasses cannot replace it.
        /// </summary>
        private ChmlnMachine machine = new ChmlnMachine();
        public IMachine Machine
        {
            get { return machine; }
        }
        private List<IChmlnMessage> implementedMessageList = new List<IChmlnMessage>();
        public List<IChmlnMessage> ImplementedMessageList
        {
            get { return implementedMessageList; }
            protected set { this.implementedMessageList = value; }
        }

        private List<IChmlnMessage> cmmQueue = new List<IChmlnMessage>();
        public List<IChmlnMessage> CmmQueue
        {
            get { return cmmQueue; }
        }

        private List<IChmlnMessage> serverQueue = new List<IChmlnMessage>();
        public List<IChmlnMessage> ServerQueue
        {
            get { return serverQueue; }
        }

        public abstract bool ProcessCmmResponse(string Input);

        public abstract bool SendMsg(IChmlnMessage msg);

        public abstract bool IdleLoop();
    }
}
