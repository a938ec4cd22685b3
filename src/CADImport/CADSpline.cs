/*
 * Stores a spline's control points and knots, and in Loaded turns them into a cached list of
 * drawing points. The cache serves the bounding box, and Move shifts it together with the control
 * points. AssignEntity copies only controls and knots, leaving the cache to the next Loaded.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// A cubic spline through its control points and knots.
	/// </summary>
	[Serializable]
	public class CADSpline : CADPolylineBase
	{
		private CADCollection<DPoint> controls = new CADCollection<DPoint>();
		private CADCollection<float> knots = new CADCollection<float>();
		private CADCollection<DPoint> polyPoints = new CADCollection<DPoint>();

		public override EntityType EntType
		{
			get { return EntityType.Spline; }
		}

		public CADCollection<DPoint> Controls
		{
			get { return controls; }
		}

		public int ControlCount
		{
			get { return controls.Count; }
		}

		public CADCollection<float> Knots
		{
			get { return knots; }
		}

		public void StoreKnotToList(float knot)
		{
			knots.Add(knot);
		}

		/// <summary>
		/// The points that draw the spline; with too few knots, a clamped uniform knot vector is
		/// used.
		/// </summary>
		internal CADCollection<DPoint> GetPolyPoints()
		{
			CADCollection<double> values = new CADCollection<double>();
			int n = controls.Count;
			// n control points of a cubic need n+4 knots; with fewer, a clamped uniform vector is
			// built instead, e.g. n=5 gives 0,0,0,0,1,2,2,2,2.
			if (knots.Count >= n + 4)
				foreach (float knot in knots)
					values.Add(knot);
			else
				for (int i = 0; i < n + 4; i++)
					values.Add(Math.Min(Math.Max(i - 3, 0), n - 3));
			CADCollection<DPoint> points = new CADCollection<DPoint>();
			// Fewer than four control points cannot form a cubic span, so they are returned
			// directly as the drawing points.
			if (n < 4)
			{
				points.AddRange(controls);
				return points;
			}
			GeneratorShapeEdge<CADCollection<DPoint>> generator = new GeneratorShapeEdge<CADCollection<DPoint>>(points, (list, p) => list.Add(p));
			generator.CreateSplineByKnots(controls, values, 0.1);
			return points;
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADSpline spline = source as CADSpline;
			if (spline != null && spline != this)
			{
				controls = new CADCollection<DPoint>(spline.controls);
				knots = new CADCollection<float>(spline.knots);
			}
		}

		public override void Loaded(CADConverter converter)
		{
			polyPoints = GetPolyPoints();
			base.Loaded(converter);
		}

		internal override DPoint[] GetBoxPoints()
		{
			return polyPoints.ToArray();
		}

		internal override void Move(DPoint offset)
		{
			// Knots are parameters rather than positions, so only the control points and the
			// cached points move.
			for (int i = 0; i < controls.Count; i++)
				controls[i] = controls[i] + offset;
			for (int i = 0; i < polyPoints.Count; i++)
				polyPoints[i] = polyPoints[i] + offset;
		}
	}
}
