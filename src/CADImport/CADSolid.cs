/*
 * A four-corner solid whose bounding box is its four corners as they stand. Move shifts Point
 * through the base and the other three corners here, so all four move together.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// A filled quadrilateral through Point, Point1, Point2 and Point3.
	/// </summary>
	[Serializable]
	public class CADSolid : CADEntity
	{
		public override EntityType EntType
		{
			get { return EntityType.Solid; }
		}

		public DPoint Point1 { get; set; }

		public DPoint Point2 { get; set; }

		public DPoint Point3 { get; set; }

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADSolid solid = source as CADSolid;
			if (solid != null)
			{
				Point1 = solid.Point1;
				Point2 = solid.Point2;
				Point3 = solid.Point3;
			}
		}

		internal override DPoint[] GetBoxPoints()
		{
			return new DPoint[] { Point, Point1, Point2, Point3 };
		}

		internal override void Move(DPoint offset)
		{
			base.Move(offset);
			Point1 = Point1 + offset;
			Point2 = Point2 + offset;
			Point3 = Point3 + offset;
		}
	}
}
