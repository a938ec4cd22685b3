using System;

namespace CADImport
{
	/// <summary>
	/// Flat polylines as x, y pairs in Points.
	/// </summary>
	[Serializable]
	public class FlatPoly : CADEntity
	{
		private CADCollection<float> points = new CADCollection<float>();

		public override EntityType EntType
		{
			get { return EntityType.FlatPoly; }
		}

		public CADCollection<float> Points
		{
			get { return points; }
		}
	}
}
