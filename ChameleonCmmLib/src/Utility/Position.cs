/*
 * Position stores six coordinates (X, Y, Z and W, A, B) and maps XYZ between a native frame and a
 * rotated frame. The mapping lives in three static fields shared by every instance.
 * SetRotationAxes changes it for all later calls to NativeToRotated and RotatedToNative, and until
 * it is called both methods leave XYZ unchanged. Both conversions return a new Position that
 * carries only XYZ, with W, A and B as 0. Equality, hashing and the arithmetic operators also use
 * XYZ alone.
 */
using ChameleonCmmLib.Interfaces;
using static ChameleonCmmLib.Utility.Metrology;

namespace ChameleonCmmLib.Utility
{
    public class Position : IPosition
    {
        public Position()
        {
            PosX = 0;
            PosY = 0;
            PosZ = 0;
            PosW = 0;
            PosA = 0;
            PosB = 0;
        }

        /// <summary>
        /// W, A and B are not assigned here and keep their default of 0.
        /// </summary>
        public Position(double x, double y, double z)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
        }

        public Position(double x, double y, double z, double w, double a, double b)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
            PosW = w;
            PosA = a;
            PosB = b;
        }

        public void Set(double x, double y, double z)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
        }

        public void Set(double x, double y, double z, double w, double a, double b)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
            PosW = w;
            PosA = a;
            PosB = b;
        }

        public double PosX { get; set; }
        public double PosY { get; set; }
        public double PosZ { get; set; }
        public double PosW { get; set; }
        public double PosA { get; set; }
        public double PosB { get; set; }

        /// <summary>
        /// Each field names which native axis, with its sign, feeds the matching rotated axis;
        /// these starting values make the mapping the identity.
        /// </summary>
        private static AXIS rotatedX = AXIS.XPLUS;
        private static AXIS rotatedY = AXIS.YPLUS;
        private static AXIS rotatedZ = AXIS.ZPLUS;

        /// <summary>
        /// A round trip through NativeToRotated and RotatedToNative restores the input only when
        /// the three settings name three different native axes. Otherwise RotatedToNative writes
        /// one native component twice, keeping the later value, and leaves another at 0.
        /// </summary>
        public static void SetRotationAxes(AXIS RotatedX, AXIS RotatedY, AXIS RotatedZ) 
        {
            rotatedX = RotatedX;
            rotatedY = RotatedY;
            rotatedZ = RotatedZ;
        }

        public IPosition NativeToRotated()
        {
            // Each rotated component is read from the native component its setting names, negated
            // for a MINUS setting. With X=YPLUS, Y=XMINUS and Z=ZPLUS, native (1, 2, 3) becomes
            // (2, -1, 3).
            Position rpos = new Position();

            switch (rotatedX)
            {
                case AXIS.XMINUS:
                    rpos.PosX = -PosX;
                    break;
                case AXIS.YMINUS:
                    rpos.PosX = -PosY;
                    break;
                case AXIS.YPLUS:
                    rpos.PosX = PosY; 
                    break;
                case AXIS.ZMINUS:
                    rpos.PosX = -PosZ;
                    break;
                case AXIS.ZPLUS:
                    rpos.PosX = PosZ;
                    break;
                // The default branch also covers XPLUS, so the identity setting copies PosX
                // straight across; the other two switches work the same way for YPLUS and ZPLUS.
                default:
                    rpos.PosX = PosX;
                    break;
            }

            switch (rotatedY)
            {
                case AXIS.XMINUS:
                    rpos.PosY = -PosX;
                    break;
                case AXIS.XPLUS:
                    rpos.PosY = PosX;
                    break;
                case AXIS.YMINUS:
                    rpos.PosY = -PosY;
                    break;
                case AXIS.ZMINUS:
                    rpos.PosY = -PosZ;
                    break;
                case AXIS.ZPLUS:
                    rpos.PosY = PosZ;
                    break;
                default:
                    rpos.PosY = PosY;
                    break;
            }

            switch (rotatedZ)
            {
                case AXIS.XMINUS:
                    rpos.PosZ = -PosX;
                    break;
                case AXIS.XPLUS:
                    rpos.PosZ = PosX;
                    break;
                case AXIS.YMINUS:
                    rpos.PosZ = -PosY;
                    break;
                case AXIS.YPLUS:
                    rpos.PosZ = PosY;
                    break;
                case AXIS.ZMINUS:
                    rpos.PosZ = -PosZ;
                    break;
                default:
                    rpos.PosZ = PosZ;
                    break;
            }

            return rpos;
        }

        public IPosition RotatedToNative()
        {
            // Works as the inverse of NativeToRotated: each rotated component is written back into
            // the native slot its setting names, with the sign undone. Continuing the example,
            // rotated (2, -1, 3) sets native Y to 2, X to -(-1) = 1 and Z to 3, giving (1, 2, 3)
            // again. A native slot that no setting names stays at 0.
            Position rpos = new Position();

            switch (rotatedX)
            {
                case AXIS.XMINUS:
                    rpos.PosX = -PosX;
                    break;
                case AXIS.YMINUS:
                    rpos.PosY = -PosX;
                    break;
                case AXIS.YPLUS:
                    rpos.PosY = PosX;
                    break;
                case AXIS.ZMINUS:
                    rpos.PosZ = -PosX;
                    break;
                case AXIS.ZPLUS:
                    rpos.PosZ = PosX;
                    break;
                default:
                    rpos.PosX = PosX;
                    break;
            }

            switch (rotatedY)
            {
                case AXIS.XMINUS:
                    rpos.PosX = -PosY;
                    break;
                case AXIS.XPLUS:
                    rpos.PosX = PosY;
                    break;
                case AXIS.YMINUS:
                    rpos.PosY = -PosY;
                    break;
                case AXIS.ZMINUS:
                    rpos.PosZ = -PosY;
                    break;
                case AXIS.ZPLUS:
                    rpos.PosZ = PosY;
                    break;
                default:
                    rpos.PosY = PosY;
                    break;
            }

            switch (rotatedZ)
            {
                case AXIS.XMINUS:
                    rpos.PosX = -PosZ;
                    break;
                case AXIS.XPLUS:
                    rpos.PosX = PosZ;
                    break;
                case AXIS.YMINUS:
                    rpos.PosY = -PosZ;
                    break;
                case AXIS.YPLUS:
                    rpos.PosY = PosZ;
                    break;
                case AXIS.ZMINUS:
                    rpos.PosZ = -PosZ;
                    break;
                default:
                    rpos.PosZ = PosZ;
                    break;
            }

            return rpos;
        }

        public override bool Equals(object obj)
        {
            Position pnt = obj as Position;
            if (pnt == null)
            {
                return false;
            }

            // Exact double comparison on XYZ only; W, A and B are ignored. Because obj is cast
            // with as, a Point argument is also compared by its coordinates.
            return PosX == pnt.PosX
                && PosY == pnt.PosY
                && PosZ == pnt.PosZ;
        }

        public override int GetHashCode()
        {
            // Combines the same three values that Equals compares, so equal positions hash alike.
            return System.HashCode.Combine(PosX, PosY, PosZ);
        }

        public static bool operator ==(Position Pnt1, Position Pnt2)
        {
            bool areEqual = false;
            // The object casts make the null tests plain reference checks instead of calls back
            // into this operator. Two nulls compare equal, and a null left side with a non-null
            // right side is false.
            object a = Pnt1;
            object b = Pnt2;
            if (a == null && b == null)
            {
                areEqual = true;
            }
            else if (a != null)
            {
                areEqual = Pnt1.Equals(Pnt2);
            }

            return areEqual;
        }

        public static bool operator !=(Position Pnt1, Position Pnt2)
        {
            return !(Pnt1 == Pnt2);
        }

        public static Position operator +(Position Pnt1, Position Pnt2)
        {
            // Every operator here builds its result with a constructor that takes only XYZ, so
            // results leave W, A, B at 0.
            return new Position(Pnt1.PosX + Pnt2.PosX
                ,Pnt1.PosY + Pnt2.PosY
                ,Pnt1.PosZ + Pnt2.PosZ);
        }

        public static Position operator -(Position Pnt1, Position Pnt2)
        {
            return new Position(Pnt1.PosX - Pnt2.PosX
                , Pnt1.PosY - Pnt2.PosY
                , Pnt1.PosZ - Pnt2.PosZ);
        }

        public static Position operator -(Position Pnt)
        {
            return new Position(-Pnt.PosX
                , -Pnt.PosY
                , -Pnt.PosZ);
        }

        public static Position operator *(Position Pnt, double val)
        {
            return new Position(Pnt.PosX * val
                , Pnt.PosY * val
                , Pnt.PosZ * val);
        }

        /// <summary>
        /// Component-wise product, not a dot or cross product, e.g. (1, 2, 3) * (4, 5, 6) = (4, 10,
        /// 18).
        /// </summary>
        public static Position operator *(Position Pnt1, Position Pnt2)
        {
            return new Position(Pnt1.PosX * Pnt2.PosX
                , Pnt1.PosY * Pnt2.PosY
                , Pnt1.PosZ * Pnt2.PosZ);
        }
    }
}
