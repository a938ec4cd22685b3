using System;

namespace CADImport
{
	/// <summary>
	/// A line of text at Point; Point1 is its second alignment point.
	/// </summary>
	[Serializable]
	public class CADText : CADEntity
	{
		private DPoint point1;

		public override EntityType EntType
		{
			get { return EntityType.Text; }
		}

		public string Text { get; set; } = string.Empty;

		public DPoint Point1
		{
			get { return point1; }
			set { point1 = value; }
		}

		public DPoint Location1
		{
			get { return point1; }
			set { point1 = value; }
		}

		/// <summary>
		/// True when the text has a second alignment point of its own.
		/// </summary>
		public bool HasSecond
		{
			get { return point1 != DPoint.Empty && point1 != Point; }
		}

		public DPoint BasePoint
		{
			get { return point1; }
		}

		public double Height { get; set; } = 1;

		/// <summary>
		/// Rotation in degrees.
		/// </summary>
		public double Rotation { get; set; }

		public float Angle
		{
			get { return (float)Rotation; }
			set { Rotation = value; }
		}

		public float ObliqueAngle { get; set; }

		public CADStyle Style { get; set; }

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADText text = source as CADText;
			if (text != null)
			{
				Text = text.Text;
				point1 = text.point1;
				Height = text.Height;
				Rotation = text.Rotation;
				ObliqueAngle = text.ObliqueAngle;
				Style = text.Style;
			}
		}

		/// <summary>
		/// The text box: about 0.6 of the height a character along the rotation.
		/// </summary>
		internal override DPoint[] GetBoxPoints()
		{
			double a = Rotation * Math.PI / 180;
			double w = 0.6 * Height * (Text ?? string.Empty).Length;
			DPoint along = new DPoint(w * Math.Cos(a), w * Math.Sin(a), 0);
			DPoint up = new DPoint(-Height * Math.Sin(a), Height * Math.Cos(a), 0);
			return new DPoint[] { Point, Point + along, Point + up, Point + along + up };
		}

		internal override void Move(DPoint offset)
		{
			base.Move(offset);
			point1 = point1 + offset;
		}
	}
}
