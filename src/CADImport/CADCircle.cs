/*
 * A circle entity: when the source is also a circle, AssignEntity copies Radius and ZThick after
 * the base fields, and the bounding box is the square around Point.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// A circle about Point.
	/// </summary>
	[Serializable]
	public class CADCircle : CADPolylineBase
	{
		public override EntityType EntType
		{
			get { return EntityType.Circle; }
		}

		public double Radius { get; set; }

		public float ZThick { get; set; }

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADCircle circle = source as CADCircle;
			if (circle != null)
			{
				Radius = circle.Radius;
				ZThick = circle.ZThick;
			}
		}

		/// <summary>
		/// The corners are Point minus and plus Radius in X and Y, with Z left as Point's: centre
		/// (10,5) with radius 5 gives (5,0) and (15,10), and ZThick plays no part.
		/// </summary>
		internal override DPoint[] GetBoxPoints()
		{
			DPoint r = new DPoint(Radius, Radius, 0);
			return new DPoint[] { Point - r, Point + r };
		}
	}
}
