using System;

namespace CADImport
{
	/// <summary>
	/// A raster image placed with its lower left corner at Point.
	/// </summary>
	[Serializable]
	public class CADImageEnt : CADEntity
	{
		public override EntityType EntType
		{
			get { return EntityType.ImageEnt; }
		}

		public double Width { get; set; }

		public double Height { get; set; }

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADImageEnt image = source as CADImageEnt;
			if (image != null)
			{
				Width = image.Width;
				Height = image.Height;
			}
		}

		internal override DPoint[] GetBoxPoints()
		{
			return new DPoint[] { Point, Point + new DPoint(Width, Height, 0) };
		}
	}
}
