/*
 * Abstract base for the application-side protocol object. It holds AppQueue for raw responses to
 * the application socket and ClientQueue for messages forwarded to the client object, and
 * ChameleonManager empties both each pass. Subclasses parse application commands, send responses,
 * run idle work and assign Machine.
 */
using System.Collections.Generic;
using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib
{
    public abstract class ChmlnServer : IChmlnServer
    {
        private List<IChmlnMessage> appQueue = new List<IChmlnMessage>();
        public List<IChmlnMessage> AppQueue
        {
            get { return appQueue; }
        }

        private List<IChmlnMessage> clientQueue = new List<IChmlnMessage>();
        public List<IChmlnMessage> ClientQueue
        {
            get { return clientQueue; }
        }

        /// <summary>
        /// Null until a subclass assigns Machine; the setter casts, so anything other than a
        /// ChmlnMachine or null throws InvalidCastException.
        /// </summary>
        private ChmlnMachine machine;
        public IMachine Machine
        {
            get { return machine; }
            protected set { machine = (ChmlnMachine)value; }
        }

        private List<IChmlnMessage> implementedMessageList = new List<IChmlnMessage>();
        public List<IChmlnMessage> ImplementedMessageList
        {
            get { return implementedMessageList; }
            protected set { this.implementedMessageList = value; }
        }

        public abstract bool ProcessAppCmd(string Input);

        public abstract bool SendResponse(IChmlnMessage msg);

        public abstract bool IdleLoop();
    }
}
