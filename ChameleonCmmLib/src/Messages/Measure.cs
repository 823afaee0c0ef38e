using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Measures a point: MeasurePoint holds the target and approach vector, then the hit.
    /// </summary>
    public class Measure : ChmlnMessage
    {
        public Measure() : base(ICmmMessageType.MEASURE) { MeasurePoint = new Point(); }
        public Measure(Point measurePos) : base(ICmmMessageType.MEASURE) { MeasurePoint = new Point(measurePos); }
        public Measure(double X, double Y, double Z, double I, double J, double K)
            : base(ICmmMessageType.MEASURE)
        {
            MeasurePoint = new Point(X, Y, Z, I, J, K);
        }
        public Measure(Measure msg) : base(msg) { MeasurePoint = msg.MeasurePoint; }
        public Point MeasurePoint { get; set; }
    }
}
