using System;
using System.Drawing;

namespace CADImport
{
	/// <summary>
	/// The root of every drawing entity: handle, layer, line type, colour and the entity's main
	/// point. Loaded computes what the entity shows (its bounds) once its data is set.
	/// </summary>
	[Serializable]
	public class CADEntity : IDisposable
	{
		protected bool fVisibility = true;
		protected bool fSelected;
		protected CADConverter fConverter;
		protected DRect fBounds = DRect.BadRect;
		protected CADLayer fLayer;
		private DPoint point;
		private Color color = Color.Black;
		private DPoint extrusion = new DPoint(0, 0, 1);

		public virtual EntityType EntType
		{
			get { return EntityType.None; }
		}

		public ulong Handle { get; set; }

		public CADLayer Layer
		{
			get { return fLayer; }
			set { fLayer = value; }
		}

		public CADLineType LineType { get; set; }

		public float LineTypeScale { get; set; } = 1;

		public DPoint Extrusion
		{
			get { return extrusion; }
			set { extrusion = value; }
		}

		public int Flags { get; set; }

		public double LineWeight { get; set; }

		public virtual bool Visibility
		{
			get { return fVisibility; }
			set { fVisibility = value; }
		}

		public virtual bool Selected
		{
			get { return fSelected; }
			set { fSelected = value; }
		}

		public virtual Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// The entity's main point: a line's start, a circle's centre, an insert's insertion point.
		/// </summary>
		public virtual DPoint Point
		{
			get { return point; }
			set { point = value; }
		}

		/// <summary>
		/// The main point in world coordinates.
		/// </summary>
		public DPoint ToWcs
		{
			get { return Point; }
			set { Point = value; }
		}

		public DPoint Location
		{
			get { return Point; }
			set { Point = value; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		internal DRect Box
		{
			get { return fBounds; }
		}

		public virtual bool AddEntity(CADEntity entity)
		{
			return false;
		}

		/// <summary>
		/// Copies the state of source into this entity; the handle stays this entity's own, and
		/// the flags (such as closed) are taken only from an entity of the same type.
		/// </summary>
		public virtual void AssignEntity(CADEntity source)
		{
			fVisibility = source.fVisibility;
			fLayer = source.fLayer;
			LineType = source.LineType;
			LineTypeScale = source.LineTypeScale;
			extrusion = source.extrusion;
			color = source.Color;
			if (source.EntType == EntType)
				Flags = source.Flags;
			LineWeight = source.LineWeight;
			point = source.point;
		}

		public virtual void SetLType(CADEntity value)
		{
			LineType = value as CADLineType;
		}

		/// <summary>
		/// Takes the converter's layer "0" when the entity has none, then computes the bounds.
		/// </summary>
		public virtual void Loaded(CADConverter converter)
		{
			fConverter = converter;
			if (fLayer == null && converter != null)
				fLayer = converter.LayerByName("0");
			fBounds = DRect.BadRect;
			foreach (DPoint p in GetBoxPoints())
				fBounds.Add(p);
		}

		/// <summary>
		/// The points whose extents give the entity's bounds.
		/// </summary>
		internal virtual DPoint[] GetBoxPoints()
		{
			return new DPoint[] { Point };
		}

		internal virtual void Iterate(CADConverter converter, CADEntityProc start, CADEntityProc finish)
		{
		}

		/// <summary>
		/// Moves the entity by the given offsets and reloads it.
		/// </summary>
		public void ChangeEntity(double dx, double dy, double dz, CADConverter conv)
		{
			Move(new DPoint(dx, dy, dz));
			conv.Loads(this);
		}

		internal virtual void Move(DPoint offset)
		{
			point = point + offset;
		}

		public virtual void Dispose()
		{
		}
	}
}
