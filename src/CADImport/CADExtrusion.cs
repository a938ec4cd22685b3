/*
 * Maps a point from an extrusion's coordinate system to world coordinates. It builds three unit
 * axes from the extrusion direction and sums the point's coordinates along them.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// The arbitrary axis algorithm: maps points from an entity's extrusion (object) coordinates
	/// into world coordinates.
	/// </summary>
	public static class CADExtrusion
	{
		public static void DoPreExtrusion(ref DPoint point, DPoint extrusion)
		{
			if (!DPoint.Extruded(extrusion))
				return;
			DPoint az = Normalize(extrusion);
			// When the direction lies within 1/64 of the Z axis in both X and Y, world Y is
			// crossed with it instead of world Z. For example, (0,0,-1) gives ax (-1,0,0) and ay
			// (0,1,0), so (1,2,3) maps to (-1,2,-3).
			DPoint ax = Math.Abs(az.X) < 1.0 / 64 && Math.Abs(az.Y) < 1.0 / 64
				? Normalize(Cross(new DPoint(0, 1, 0), az))
				: Normalize(Cross(new DPoint(0, 0, 1), az));
			DPoint ay = Normalize(Cross(az, ax));
			point = new DPoint(
				point.X * ax.X + point.Y * ay.X + point.Z * az.X,
				point.X * ax.Y + point.Y * ay.Y + point.Z * az.Y,
				point.X * ax.Z + point.Y * ay.Z + point.Z * az.Z);
		}

		private static DPoint Cross(DPoint a, DPoint b)
		{
			return new DPoint(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		private static DPoint Normalize(DPoint p)
		{
			double length = DPoint.Distance(DPoint.Empty, p);
			// A zero vector comes back unchanged rather than being divided by zero.
			return length == 0 ? p : new DPoint(p.X / length, p.Y / length, p.Z / length);
		}
	}
}
