using System;

namespace CADImport
{
	/// <summary>
	/// A point in the plane.
	/// </summary>
	[Serializable]
	public struct CAD2DPoint
	{
		public double X;
		public double Y;

		public static readonly CAD2DPoint Empty = new CAD2DPoint(0, 0);

		public CAD2DPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// Angle in degrees, 0 to 360, of the direction from p1 to p2.
		/// </summary>
		public static double GetAngle(CAD2DPoint p1, CAD2DPoint p2)
		{
			return DPoint.GetAngle((DPoint)p1, (DPoint)p2);
		}

		public static CAD2DPoint operator +(CAD2DPoint a, CAD2DPoint b)
		{
			return new CAD2DPoint(a.X + b.X, a.Y + b.Y);
		}
	}
}
