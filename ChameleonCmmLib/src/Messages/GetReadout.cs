using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Reads the machine's scales into Readout, in the native frame.
    /// </summary>
    public class GetReadout : ChmlnMessage
    {
        public GetReadout() : base(ICmmMessageType.GETREADOUT) { }
        public GetReadout(GetReadout msg) : base(msg) { Readout = msg.Readout; }
        public IPosition Readout { get; set; }
    }
}
