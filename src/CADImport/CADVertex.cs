using System;

namespace CADImport
{
	/// <summary>
	/// A polyline vertex; Bulge makes the segment to the next vertex an arc.
	/// </summary>
	[Serializable]
	public class CADVertex : CADCustomVertex
	{
		public override EntityType EntType
		{
			get { return EntityType.Vertex; }
		}

		public double Bulge { get; set; }

		public float StartWidth { get; set; }

		public float EndWidth { get; set; }

		/// <summary>
		/// The vertex point as it is stored.
		/// </summary>
		public DPoint PointBase
		{
			get { return Point; }
			set { Point = value; }
		}

		/// <summary>
		/// The vertex point in world coordinates.
		/// </summary>
		public DPoint WorldPos
		{
			get { return Point; }
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADVertex vertex = source as CADVertex;
			if (vertex != null)
			{
				Bulge = vertex.Bulge;
				StartWidth = vertex.StartWidth;
				EndWidth = vertex.EndWidth;
			}
		}
	}
}
