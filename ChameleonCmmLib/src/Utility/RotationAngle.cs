/*
 * Holds a pair of rotation angles, A and B; the parameterless constructor leaves both at 0.
 */
namespace ChameleonCmmLib.Utility
{
    public class RotationAngle
    {
        public RotationAngle() { }
        public RotationAngle(double A, double B)
        {
            RotationA = A;
            RotationB = B;
        }
        public double RotationA { get; set; }
        public double RotationB { get; set; }
    }
}
