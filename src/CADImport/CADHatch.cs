/*
 * Gives a hatch's boundary points a consistent orientation. Loaded rebuilds CadVertices from
 * Boundaries, and GetBoxPoints then reads that outline, so the box follows the boundary only after
 * Loaded. AssignEntity copies the boundary but not the outline, which the next Loaded rebuilds.
 */
using System;
using System.Collections.Generic;

namespace CADImport
{
	/// <summary>
	/// A filled area. Loaded builds its outline, CadVertices, from its boundary points, always
	/// counter-clockwise.
	/// </summary>
	[Serializable]
	public class CADHatch : CADEntity
	{
		protected bool fClosed;
		protected bool fLineVisibility = true;
		protected internal CADCollection<CAD2DPoint> Boundaries = new CADCollection<CAD2DPoint>();
		protected internal CADCollection<CAD2DPoint> CadVertices = new CADCollection<CAD2DPoint>();
		/// <summary>
		/// The last boundary index. Loaded sets it, and CopyForward and CopyBackward read it.
		/// </summary>
		protected int MaxVertex;

		public override EntityType EntType
		{
			get { return EntityType.Hatch; }
		}

		protected virtual void CopyForward()
		{
			for (int i = 0; i <= MaxVertex; i++)
				CadVertices.Add(Boundaries[i]);
		}

		protected virtual void CopyBackward()
		{
			for (int i = MaxVertex; i >= 0; i--)
				CadVertices.Add(Boundaries[i]);
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADHatch hatch = source as CADHatch;
			if (hatch != null && hatch != this)
			{
				fClosed = hatch.fClosed;
				fLineVisibility = hatch.fLineVisibility;
				Boundaries = new CADCollection<CAD2DPoint>(hatch.Boundaries);
			}
		}

		public override void Loaded(CADConverter converter)
		{
			// Clearing first keeps repeated loads from piling up vertices.
			CadVertices.Clear();
			MaxVertex = Boundaries.Count - 1;
			double area = 0;
			// A shoelace sum, twice the signed area. (0,0),(2,0),(2,1) gives 2 and is copied in
			// order; (0,0),(2,1),(2,0) gives -2 and is copied as (2,0),(2,1),(0,0). An empty
			// boundary gives MaxVertex -1, area 0 and no vertices.
			for (int i = 0; i <= MaxVertex; i++)
			{
				CAD2DPoint p1 = Boundaries[i];
				CAD2DPoint p2 = Boundaries[(i + 1) % Boundaries.Count];
				area += p1.X * p2.Y - p2.X * p1.Y;
			}
			if (area >= 0)
				CopyForward();
			else
				CopyBackward();
			// Closing repeats the first outline point at the end; the Count check skips this for
			// an empty boundary.
			if (fClosed && CadVertices.Count > 0)
				CadVertices.Add(CadVertices[0]);
			base.Loaded(converter);
		}

		internal override DPoint[] GetBoxPoints()
		{
			List<DPoint> points = new List<DPoint>();
			foreach (CAD2DPoint p in CadVertices)
				points.Add((DPoint)p);
			return points.ToArray();
		}
	}
}
