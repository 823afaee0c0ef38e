using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Switches the machine to DCC mode, or to manual mode when DccMode is false.
    /// </summary>
    public class SetMode : ChmlnMessage
    {
        public SetMode() : base(ICmmMessageType.SETDCCMODE) { }
        public SetMode(SetMode msg) : base(msg) { DccMode = msg.DccMode; }
        public bool DccMode { get; set; }
    }
}
