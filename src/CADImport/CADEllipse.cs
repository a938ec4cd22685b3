using System;

namespace CADImport
{
	/// <summary>
	/// An elliptical arc about Point: SMAxis is the semi-major axis, Ratio the minor to major
	/// ratio, and the angles are parameters on the ellipse's unit circle.
	/// </summary>
	[Serializable]
	public class CADEllipse : CADArc
	{
		public DPoint SMAxis;
		public DPoint ClcAxis;

		public CADEllipse()
		{
			Ratio = 1;
			EndAngle = 360;
		}

		public override EntityType EntType
		{
			get { return EntityType.Ellipse; }
		}

		public double Ratio { get; set; }

		public DPoint MajorAxis
		{
			get { return SMAxis; }
			set { SMAxis = value; }
		}

		/// <summary>
		/// The end of the major axis.
		/// </summary>
		public DPoint RadPt
		{
			get { return Point + SMAxis; }
		}

		internal override DPoint GetPoint(double param)
		{
			DPoint minor = new DPoint(-SMAxis.Y * Ratio, SMAxis.X * Ratio, 0);
			return new DPoint(
				Point.X + Math.Cos(param) * SMAxis.X + Math.Sin(param) * minor.X,
				Point.Y + Math.Cos(param) * SMAxis.Y + Math.Sin(param) * minor.Y,
				Point.Z + Math.Cos(param) * SMAxis.Z);
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADEllipse ellipse = source as CADEllipse;
			if (ellipse != null)
			{
				SMAxis = ellipse.SMAxis;
				ClcAxis = ellipse.ClcAxis;
				Ratio = ellipse.Ratio;
			}
		}
	}
}
