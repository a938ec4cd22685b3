using System;

namespace CADImport
{
	/// <summary>
	/// A point or vector in drawing units.
	/// </summary>
	[Serializable]
	public struct DPoint
	{
		public double X;
		public double Y;
		public double Z;

		public static readonly DPoint Empty = new DPoint(0, 0, 0);

		public DPoint(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// Coordinate by index: 0 is X, 1 is Y, 2 is Z.
		/// </summary>
		public double this[int index]
		{
			get { return index == 0 ? X : (index == 1 ? Y : Z); }
			set
			{
				if (index == 0) X = value;
				else if (index == 1) Y = value;
				else Z = value;
			}
		}

		public static double Distance(DPoint p1, DPoint p2)
		{
			DPoint d = p2 - p1;
			return Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
		}

		/// <summary>
		/// Angle in degrees, 0 to 360, of the direction from p1 to p2 in the XY plane.
		/// </summary>
		public static double GetAngle(DPoint p1, DPoint p2)
		{
			double angle = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * 180.0 / Math.PI;
			return angle < 0 ? angle + 360.0 : angle;
		}

		/// <summary>
		/// True when the extrusion direction is not the default Z axis.
		/// </summary>
		public static bool Extruded(DPoint extrusion)
		{
			return extrusion.X != 0 || extrusion.Y != 0 || extrusion.Z != 1;
		}

		public DPoint XMat(CADMatrix m)
		{
			return m.PtXMat(this);
		}

		public static DPoint operator +(DPoint a, DPoint b)
		{
			return new DPoint(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static DPoint operator -(DPoint a, DPoint b)
		{
			return new DPoint(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static bool operator ==(DPoint a, DPoint b)
		{
			return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		}

		public static bool operator !=(DPoint a, DPoint b)
		{
			return !(a == b);
		}

		public static explicit operator DPoint(CAD2DPoint p)
		{
			return new DPoint(p.X, p.Y, 0);
		}

		public override bool Equals(object obj)
		{
			return obj is DPoint && this == (DPoint)obj;
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
		}

		public override string ToString()
		{
			return X + "; " + Y + "; " + Z;
		}
	}
}
