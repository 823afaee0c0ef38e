using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Reads the probe head angles into AnglesAB.
    /// </summary>
    public class ReadAB : ChmlnMessage
    {
        public ReadAB() : base(ICmmMessageType.READROTATIONAB) { AnglesAB = new RotationAngle(); }
        public ReadAB(ReadAB msg) : base(msg) { AnglesAB = msg.AnglesAB; }
        public RotationAngle AnglesAB { get; set; }
    }
}
