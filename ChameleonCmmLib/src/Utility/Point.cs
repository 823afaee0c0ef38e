/*
 * Point extends Position with a direction vector (VectorI, VectorJ, VectorK) stored next to the
 * coordinates. It adds vector math on top: dominant-axis reduction, cross product, lengths,
 * normalization and distance. Most helpers work on a copy made by the copy constructor, while
 * NormalizeVec and NormalizePnt change the instance itself before returning a copy. Equals
 * compares XYZ and IJK. The arithmetic operators build new points from the coordinate
 * constructors, so W, A and B always come back as 0.
 */
using ChameleonCmmLib.Interfaces;
using System;

namespace ChameleonCmmLib.Utility
{
    public class Point : Position, IPoint
    {
        public Point() : base()
        {
        }

        /// <summary>
        /// Copies all nine values; a null argument leaves every value at 0, as set by the implicit
        /// base constructor.
        /// </summary>
        public Point(Point Pnt)
        {
            if ((object)Pnt != null)
            {
                Set(Pnt.PosX, Pnt.PosY, Pnt.PosZ, Pnt.PosW, Pnt.PosA, Pnt.PosB, Pnt.VectorI, Pnt.VectorJ, Pnt.VectorK);
            }
        }

        public Point(double x, double y, double z) : base(x, y, z)
        {
        }

        public Point(double x, double y, double z, double i, double j, double k)
            : base(x, y, z)
        {
            VectorI = i;
            VectorJ = j;
            VectorK = k;
        }

        public Point(double x, double y, double z, double w, double a, double b, double i, double j, double k) 
            : base(x, y, z, w, a, b)
        {
            VectorI = i;
            VectorJ = j;
            VectorK = k;
        }

        /// <summary>
        /// Sets only XYZ and IJK; W, A and B keep whatever they held.
        /// </summary>
        public void SetVectorPoint(double x, double y, double z, double i, double j, double k)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
            VectorI = i;
            VectorJ = j;
            VectorK = k;
        }

        public void Set(double x, double y, double z, double w, double a, double b, double i, double j, double k)
        {
            Set(x,y,z,w,a,b);
            VectorI = i;
            VectorJ = j;
            VectorK = k;
        }

        public double VectorI { get; set; }
        public double VectorJ { get; set; }
        public double VectorK { get; set; }

        /// <summary>
        /// Converts a sample vector to one usable in stylus compensation
        /// </summary>
        public Point GetHighVector()
        {
            Point pnt = new Point();
            if (Math.Abs(VectorI) > Math.Abs(VectorJ)
                && Math.Abs(VectorI) > Math.Abs(VectorK))
            {
                pnt.SetVectorPoint(0, 0, 0, (VectorI / Math.Abs(VectorI)), 0, 0);
            }
            else if (Math.Abs(VectorJ) > Math.Abs(VectorI)
                && Math.Abs(VectorJ) > Math.Abs(VectorK))
            {
                pnt.SetVectorPoint(0, 0, 0, 0, (VectorJ / Math.Abs(VectorJ)), 0);
            }
            else if (Math.Abs(VectorK) > Math.Abs(VectorI)
                && Math.Abs(VectorK) > Math.Abs(VectorJ))
            {
                pnt.SetVectorPoint(0, 0, 0, 0, 0, (VectorK / Math.Abs(VectorK)));
            }
            else if (Math.Abs(VectorI) == Math.Abs(VectorJ)
                && Math.Abs(VectorI) != Math.Abs(VectorK)) 
            {
                pnt.SetVectorPoint(0, 0, 0, (VectorI / Math.Abs(VectorI)), 0, 0);
            }
            else if (Math.Abs(VectorJ) == Math.Abs(VectorK)
                && Math.Abs(VectorJ) != Math.Abs(VectorI))
            {
                pnt.SetVectorPoint(0, 0, 0, 0, (VectorJ / Math.Abs(VectorJ)), 0);
            }
            else
            {
                pnt.SetVectorPoint(0, 0, 0, 0, 0, (VectorK / Math.Abs(VectorK)));
            }
            return pnt;
        }

        public double GetHighVectorSign()
        {
            // Works on a copy, so this point's vector is untouched; the result is the ±1 component
            // of the reduced axis, e.g. -1 for (0.2, -0.9, 0.3). If the reduced K is NaN, neither
            // comparison with 1 holds and NaN is returned.
            Point pnt = new Point(this);
            pnt = pnt.GetHighVector();

            if (1 == Math.Abs(pnt.VectorI))
                return pnt.VectorI;
            else if (1 == Math.Abs(pnt.VectorJ))
                return pnt.VectorJ;
            else
                return pnt.VectorK;
        }

        public Point cross(Point u)
        {
            // The result keeps this point's coordinates and gets the normalized cross product as
            // its vector, e.g. (1,0,0) x (0,1,0) gives (0,0,1). Parallel or zero vectors give a
            // zero product, which NormalizeVec turns into (0,0,1).
            Point cv = new Point(this);
            cv.VectorI = VectorJ * u.VectorK - VectorK * u.VectorJ;
            cv.VectorJ = VectorK * u.VectorI - VectorI * u.VectorK;
            cv.VectorK = VectorI * u.VectorJ - VectorJ * u.VectorI;
            cv.NormalizeVec();
            return cv;
        }

        /// <summary>
        /// Calculates the physical size of the vector
        /// </summary>
        public double NormalVec()
        {
            // Length of the vector part only; NormalPnt does the same for XYZ.
            return Math.Sqrt(VectorI * VectorI + VectorJ * VectorJ + VectorK * VectorK);
        }

        /// <summary>
        /// Calculates the physical size of the position
        /// </summary>
        public double NormalPnt()
        {
            return Math.Sqrt(PosX * PosX + PosY * PosY + PosZ * PosZ);
        }

        /// <summary>
        /// Adjusts the vector length to be 1.0 units.
        /// </summary>
        public Point NormalizeVec()
        {
            // Changes this instance and then returns a separate copy. A zero-length vector becomes
            // (0, 0, 1) instead of being divided by zero. For example (3, 0, 4) has length 5 and
            // becomes (0.6, 0, 0.8).
            double len = NormalVec();
            if (len > 0)
            {
                VectorI /= len;
                VectorJ /= len;
                VectorK /= len;
            }
            else
            {
                VectorI = 0;
                VectorJ = 0;
                VectorK = 1;
            }
            return new Point(this);
        }

        public Point NormalizePnt()
        {
            // Same rule as NormalizeVec applied to XYZ, with the origin turned into (0, 0, 1).
            double len = NormalPnt();
            if (len > 0)
            {
                PosX /= len;
                PosY /= len;
                PosZ /= len;
            }
            else
            {
                PosX = 0;
                PosY = 0;
                PosZ = 1;
            }
            return new Point(this);
        }

        public double Distance(Point pnt)
        {
            // The subtraction uses XYZ alone, so the vectors and W, A, B do not affect the
            // distance.
            return (this - pnt).NormalPnt();
        }

        public override bool Equals(object obj)
        {
            Point pnt = obj as Point;
            if (pnt == null)
            {
                return false;
            }

            // W, A and B are not compared, and the doubles are compared exactly, with no
            // tolerance.
            return PosX == pnt.PosX
                && PosY == pnt.PosY
                && PosZ == pnt.PosZ
                && VectorI == pnt.VectorI
                && VectorJ == pnt.VectorJ
                && VectorK == pnt.VectorK;
            
        }

        public override int GetHashCode()
        {
            // The base hash uses XYZ only, so equal points always hash alike; points that differ
            // only in their vectors share a hash.
            return base.GetHashCode();
        }

        public static bool operator ==(Point Pnt1, Point Pnt2)
        {
            bool areEqual = false;
            // Casting to object keeps the null checks from calling this operator again. A null
            // left side with a non-null right side yields false.
            object a = Pnt1;
            object b = Pnt2;
            if (a == null && b == null)
            {
                areEqual =  true;
            }
            else if (a != null)
            {
                areEqual = Pnt1.Equals(Pnt2);
            }

            return areEqual;
        }

        public static bool operator !=(Point Pnt1, Point Pnt2)
        {
            return !(Pnt1 == Pnt2);
        }

        public static Point operator +(Point Pnt1, Point Pnt2)
        {
            // Only XYZ are added; the result's vector and W, A, B are 0.
            return new Point(Pnt1.PosX + Pnt2.PosX
                ,Pnt1.PosY + Pnt2.PosY
                ,Pnt1.PosZ + Pnt2.PosZ);
        }

        public static Point operator -(Point Pnt1, Point Pnt2)
        {
            return new Point(Pnt1.PosX - Pnt2.PosX
                , Pnt1.PosY - Pnt2.PosY
                , Pnt1.PosZ - Pnt2.PosZ);
        }

        public static Point operator -(Point Pnt)
        {
            // Negates XYZ and the vector; W, A and B are 0 in the result.
            return new Point(-Pnt.PosX
                , -Pnt.PosY
                , -Pnt.PosZ
                , -Pnt.VectorI
                , -Pnt.VectorJ
                , -Pnt.VectorK);
        }

        public static Point operator *(Point Pnt, double val)
        {
            return new Point(Pnt.PosX * val
                , Pnt.PosY * val
                , Pnt.PosZ * val
                , Pnt.VectorI * val
                , Pnt.VectorJ * val
                , Pnt.VectorK * val);
        }

        /// <summary>
        /// Component-wise product, not a dot product: each coordinate and each vector component is
        /// multiplied by its counterpart.
        /// </summary>
        public static Point operator *(Point Pnt1, Point Pnt2)
        {
            return new Point(Pnt1.PosX * Pnt2.PosX
                , Pnt1.PosY * Pnt2.PosY
                , Pnt1.PosZ * Pnt2.PosZ
                , Pnt1.VectorI * Pnt2.VectorI
                , Pnt1.VectorJ * Pnt2.VectorJ
                , Pnt1.VectorK * Pnt2.VectorK);
        }
    }
}
