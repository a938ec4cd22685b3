using System;

namespace CADImport
{
	/// <summary>
	/// An arc about Point, counter-clockwise from StartAngle to EndAngle (degrees). Loaded
	/// computes its end points and PolyPoints, the points that draw it.
	/// </summary>
	[Serializable]
	public class CADArc : CADCircle
	{
		private const int PartsInCircle = 64;
		private CADCollection<DPoint> polyPoints = new CADCollection<DPoint>();

		public override EntityType EntType
		{
			get { return EntityType.Arc; }
		}

		public double StartAngle { get; set; }

		public double EndAngle { get; set; }

		/// <summary>
		/// StartAngle in radians.
		/// </summary>
		public double StartParam
		{
			get { return StartAngle * Math.PI / 180; }
			set { StartAngle = value * 180 / Math.PI; }
		}

		public double EndParam
		{
			get { return EndAngle * Math.PI / 180; }
			set { EndAngle = value * 180 / Math.PI; }
		}

		public DPoint StartPoint
		{
			get { return GetPoint(StartParam); }
		}

		public DPoint EndPoint
		{
			get { return GetPoint(EndParam); }
		}

		public CADCollection<DPoint> PolyPoints
		{
			get { return polyPoints; }
		}

		/// <summary>
		/// The point of the curve at the given angle in radians.
		/// </summary>
		internal virtual DPoint GetPoint(double param)
		{
			return Point + new DPoint(Radius * Math.Cos(param), Radius * Math.Sin(param), 0);
		}

		/// <summary>
		/// The arc between two polyline vertices whose first carries the bulge (the tangent of a
		/// quarter of the included angle; positive turns counter-clockwise).
		/// </summary>
		public static CADArc CreateArcFromVertexes(CADVertex v1, CADVertex v2)
		{
			double bulge = v1.Bulge;
			DPoint p1 = v1.Point;
			DPoint p2 = v2.Point;
			DPoint d = p2 - p1;
			double h = (1 - bulge * bulge) / (4 * bulge);
			CADArc arc = new CADArc();
			arc.Point = new DPoint((p1.X + p2.X) / 2 - d.Y * h, (p1.Y + p2.Y) / 2 + d.X * h, p1.Z);
			arc.Radius = DPoint.Distance(p1, p2) * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
			double a1 = DPoint.GetAngle(arc.Point, p1);
			double a2 = DPoint.GetAngle(arc.Point, p2);
			arc.StartAngle = bulge > 0 ? a1 : a2;
			arc.EndAngle = bulge > 0 ? a2 : a1;
			return arc;
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADArc arc = source as CADArc;
			if (arc != null)
			{
				StartAngle = arc.StartAngle;
				EndAngle = arc.EndAngle;
			}
		}

		public override void Loaded(CADConverter converter)
		{
			polyPoints.Clear();
			double start = StartParam;
			double sweep = EndParam - start;
			while (sweep <= 0)
				sweep += 2 * Math.PI;
			int parts = Math.Max(2, (int)Math.Ceiling(PartsInCircle * sweep / (2 * Math.PI)));
			for (int i = 0; i <= parts; i++)
				polyPoints.Add(GetPoint(start + sweep * i / parts));
			base.Loaded(converter);
		}

		internal override DPoint[] GetBoxPoints()
		{
			return polyPoints.ToArray();
		}

		internal override void Move(DPoint offset)
		{
			base.Move(offset);
			for (int i = 0; i < polyPoints.Count; i++)
				polyPoints[i] = polyPoints[i] + offset;
		}
	}
}
