/*
 * Extension methods wrap 3D or 2D point collections in an adapter that reports their count and
 * converts an element to DPoint whenever it is read. The adapter keeps a reference to the
 * collection, so later changes to it show through.
 */
using System.Collections.Generic;

namespace CADImport.Comparers
{
	/// <summary>
	/// Point lists of 3D and 2D points seen as one IArrayPoints.
	/// </summary>
	public static class ArrayPoints
	{
		private class PointList<T> : IArrayPoints
		{
			private readonly List<T> points;
			private readonly System.Func<T, DPoint> toPoint;

			public PointList(List<T> points, System.Func<T, DPoint> toPoint)
			{
				this.points = points;
				this.toPoint = toPoint;
			}

			public int PointsCount()
			{
				return points.Count;
			}

			public DPoint GetPoint(int index)
			{
				// The conversion runs on every read; nothing is cached.
				return toPoint(points[index]);
			}
		}

		public static IArrayPoints GetIArrayPoints(this CADCollection<DPoint> points)
		{
			return new PointList<DPoint>(points, p => p);
		}

		public static IArrayPoints GetIArrayPoints(this CADCollection<CAD2DPoint> points)
		{
			return new PointList<CAD2DPoint>(points, p => (DPoint)p);
		}
	}
}
