/*
 * Direction enums for rotations and axes, each listed as plus-then-minus pairs numbered from zero,
 * so even values are plus directions.
 */
namespace ChameleonCmmLib.Utility
{
    public sealed class Metrology
    {
        public enum ROTATION
        {
            A_PLUS = 0,
            A_MINUS,
            B_PLUS,
            B_MINUS,
            W_PLUS,
            W_MINUS,
        }

        public enum AXIS
        {
            /// <summary>
            /// XPLUS is 0, XMINUS 1 and YPLUS 2, so integer division of a value by 2 gives the axis
            /// position 0, 1 or 2.
            /// </summary>
            XPLUS = 0,
            XMINUS,
            YPLUS,
            YMINUS,
            ZPLUS,
            ZMINUS,
        }
    }
}
