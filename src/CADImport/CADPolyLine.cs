/*
 * Holds a polyline's vertices and, in Loaded, flattens them into LinetypePattern. That flattened
 * list serves as the bounding-box points, and Move shifts it along with the vertices, so the two
 * stay in step without another load.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// A polyline: its Vertexes, with bulged segments drawn as arcs. Loaded computes
	/// LinetypePattern, the points that draw it.
	/// </summary>
	[Serializable]
	public class CADPolyLine : CADPolylineBase
	{
		private const int PartsInCircle = 64;
		private CADEntityCollection vertexes = new CADEntityCollection();
		private CADCollection<DPoint> linetypePattern = new CADCollection<DPoint>();

		public override EntityType EntType
		{
			get { return EntityType.Polyline; }
		}

		public CADEntityCollection Vertexes
		{
			get { return vertexes; }
		}

		public CADCollection<DPoint> LinetypePattern
		{
			get { return linetypePattern; }
		}

		public override int Count
		{
			get { return vertexes.Count; }
		}

		public override DPoint Point
		{
			// With no vertices, the point stored on the base is returned.
			get { return vertexes.Count > 0 ? vertexes[0].Point : base.Point; }
			set { base.Point = value; }
		}

		public override bool AddEntity(CADEntity entity)
		{
			vertexes.Add(entity);
			return true;
		}

		/// <summary>
		/// The polyline takes copies of the source's vertices.
		/// </summary>
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADPolyLine poly = source as CADPolyLine;
			if (poly != null && poly != this)
			{
				vertexes.Clear();
				foreach (CADEntity entity in poly.vertexes)
				{
					// Each vertex is rebuilt through its own runtime type's parameterless
					// constructor and AssignEntity, so the copy never shares vertex objects with
					// the source.
					CADEntity vertex = (CADEntity)Activator.CreateInstance(entity.GetType());
					vertex.AssignEntity(entity);
					vertexes.Add(vertex);
				}
			}
		}

		public override void Loaded(CADConverter converter)
		{
			linetypePattern.Clear();
			// A closed polyline has one segment per vertex, the last wrapping back to the first;
			// an open one has one fewer. One vertex or none therefore adds no segments.
			int count = Closed ? vertexes.Count : vertexes.Count - 1;
			if (vertexes.Count > 0)
				linetypePattern.Add(vertexes[0].Point);
			for (int i = 0; i < count; i++)
			{
				CADVertex v1 = vertexes[i] as CADVertex;
				CADVertex v2 = vertexes[(i + 1) % vertexes.Count] as CADVertex;
				// Only a segment starting at a CADVertex with a nonzero bulge and ending at a
				// CADVertex is curved; every other segment adds just its end point.
				if (v1 != null && v2 != null && v1.Bulge != 0)
				{
					CADArc arc = CADArc.CreateArcFromVertexes(v1, v2);
					double start = DPoint.GetAngle(arc.Point, v1.Point) * Math.PI / 180;
					double sweep = 4 * Math.Atan(v1.Bulge);
					// Arcs get 64 parts per full turn, with at least 2. A bulge of 0.5 sweeps
					// 4·atan(0.5) ≈ 1.855 radians, so parts = ceil(64·1.855/6.283) = 19, and 18
					// interior arc points go in before the end vertex.
					int parts = Math.Max(2, (int)Math.Ceiling(PartsInCircle * Math.Abs(sweep) / (2 * Math.PI)));
					for (int j = 1; j < parts; j++)
						linetypePattern.Add(arc.GetPoint(start + sweep * j / parts));
				}
				linetypePattern.Add(vertexes[(i + 1) % vertexes.Count].Point);
			}
			base.Loaded(converter);
		}

		internal override DPoint[] GetBoxPoints()
		{
			return linetypePattern.ToArray();
		}

		internal override void Move(DPoint offset)
		{
			foreach (CADEntity vertex in vertexes)
				vertex.Move(offset);
			for (int i = 0; i < linetypePattern.Count; i++)
				linetypePattern[i] = linetypePattern[i] + offset;
		}
	}
}
