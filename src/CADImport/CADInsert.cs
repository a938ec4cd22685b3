using System;

namespace CADImport
{
	/// <summary>
	/// A block reference: the block's entities scaled, turned by Angle (degrees) about the block's
	/// base point and placed at Point.
	/// </summary>
	[Serializable]
	public class CADInsert : CADEntity
	{
		public DPoint Scale = new DPoint(1, 1, 1);
		internal float aje = 1;
		private CADEntityCollection attribs = new CADEntityCollection();

		public override EntityType EntType
		{
			get { return EntityType.Insert; }
		}

		public CADBlock Block { get; set; }

		public CADEntityCollection Attribs
		{
			get { return attribs; }
		}

		public float Angle { get; set; }

		public float Rotation
		{
			get { return Angle; }
		}

		public void SetRotation(float angle)
		{
			Angle = angle;
		}

		public DPoint Normal
		{
			get { return Extrusion; }
		}

		/// <summary>
		/// The block's base point.
		/// </summary>
		public DPoint BasePoint
		{
			get { return Block != null ? Block.Point : DPoint.Empty; }
		}

		/// <summary>
		/// The transform from the block's coordinates to the drawing's.
		/// </summary>
		public CADMatrix ToOcs
		{
			get
			{
				double a = Angle * Math.PI / 180;
				double cos = Math.Cos(a), sin = Math.Sin(a);
				CADMatrix m = new CADMatrix();
				m[0, 0] = Scale.X * cos; m[0, 1] = Scale.X * sin; m[0, 2] = 0;
				m[1, 0] = -Scale.Y * sin; m[1, 1] = Scale.Y * cos; m[1, 2] = 0;
				m[2, 0] = 0; m[2, 1] = 0; m[2, 2] = Scale.Z;
				DPoint b = BasePoint;
				DPoint turned = new DPoint(b.X * m[0, 0] + b.Y * m[1, 0], b.X * m[0, 1] + b.Y * m[1, 1], b.Z * m[2, 2]);
				CADMatrix.MatOffset(m, Point - turned);
				return m;
			}
		}

		/// <summary>
		/// An attribute joins the insert's attributes; a block becomes its block.
		/// </summary>
		public override bool AddEntity(CADEntity entity)
		{
			if (entity is CADBlock)
				Block = (CADBlock)entity;
			else if (entity is CADAttrib)
				attribs.Add(entity);
			else
				return false;
			return true;
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADInsert insert = source as CADInsert;
			if (insert != null && insert != this)
			{
				Scale = insert.Scale;
				aje = insert.aje;
				Block = insert.Block;
				Angle = insert.Angle;
				attribs.Clear();
				foreach (CADEntity attrib in insert.attribs)
				{
					CADEntity copy = (CADEntity)Activator.CreateInstance(attrib.GetType());
					copy.AssignEntity(attrib);
					attribs.Add(copy);
				}
			}
		}

		public override void Loaded(CADConverter converter)
		{
			if (Block != null)
				Block.Loaded(converter);
			foreach (CADEntity attrib in attribs)
				attrib.Loaded(converter);
			base.Loaded(converter);
		}

		/// <summary>
		/// The corners of the block's bounds, placed by the insert.
		/// </summary>
		internal override DPoint[] GetBoxPoints()
		{
			if (Block == null || Block.Box.IsBad)
				return new DPoint[] { Point };
			DRect r = Block.Box;
			CADMatrix m = ToOcs;
			return new DPoint[] {
				new DPoint(r.left, r.bottom, 0).XMat(m), new DPoint(r.right, r.bottom, 0).XMat(m),
				new DPoint(r.left, r.top, 0).XMat(m), new DPoint(r.right, r.top, 0).XMat(m) };
		}

		internal override void Move(DPoint offset)
		{
			base.Move(offset);
			foreach (CADEntity attrib in attribs)
				attrib.Move(offset);
		}
	}
}
