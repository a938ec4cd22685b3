using System;

namespace CADImport
{
	/// <summary>
	/// A straight segment from Point to Point1.
	/// </summary>
	[Serializable]
	public class CADLine : CADPenLine
	{
		internal DPoint eij;
		private DPoint point1;

		public override EntityType EntType
		{
			get { return EntityType.Line; }
		}

		public DPoint Point1
		{
			get { return point1; }
			set { point1 = value; }
		}

		public float ZThick { get; set; }

		/// <summary>
		/// The line type the line is drawn with.
		/// </summary>
		public CADLineType Lines
		{
			get { return LineType; }
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADLine line = source as CADLine;
			if (line != null)
			{
				point1 = line.point1;
				ZThick = line.ZThick;
			}
		}

		internal override DPoint[] GetBoxPoints()
		{
			return new DPoint[] { Point, point1 };
		}

		internal override void Move(DPoint offset)
		{
			base.Move(offset);
			point1 = point1 + offset;
		}
	}
}
