using System;
using System.Drawing;

namespace Math3 {
    public class classMath3 {
        public static Point AddTwoPoints(Point pt1, Point pt2) {
            return new Point(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }
    }

    /// <summary>
    /// A point held as radius and angle about an origin; toPoint gives it back, rounded, in the
    /// origin's own coordinates.
    /// </summary>
    public class classRadialCoordinate {
        public double Radius = 0;
        public double Radians = 0;

        public classRadialCoordinate(Point pt) : this(new Point(), pt) { }
        public classRadialCoordinate(Point ptOrigin, Point pt) {
            int intX = pt.X - ptOrigin.X;
            int intY = pt.Y - ptOrigin.Y;
            Radius = Math.Sqrt(intX * intX + intY * intY);
            Radians = Math.Atan2(intY, intX);
        }

        public Point toPoint() {
            return new Point((int)Math.Round(Radius * Math.Cos(Radians)), (int)Math.Round(Radius * Math.Sin(Radians)));
        }
    }
}
