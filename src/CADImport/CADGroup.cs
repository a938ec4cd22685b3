using System;

namespace CADImport
{
	/// <summary>
	/// An entity made of other entities.
	/// </summary>
	[Serializable]
	public class CADGroup : CADEntity
	{
		protected CADEntityCollection fEntities = new CADEntityCollection();

		public CADEntityCollection Entities
		{
			get { return fEntities; }
		}

		public override int Count
		{
			get { return fEntities.Count; }
		}

		public override bool AddEntity(CADEntity entity)
		{
			fEntities.Add(entity);
			return true;
		}

		/// <summary>
		/// The group takes the source's entities (the same objects, not copies).
		/// </summary>
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADGroup group = source as CADGroup;
			if (group != null && group != this)
			{
				fEntities.Clear();
				fEntities.AddRange(group.fEntities);
			}
		}

		/// <summary>
		/// Loads every entity of the group; the group's bounds hold theirs.
		/// </summary>
		public override void Loaded(CADConverter converter)
		{
			base.Loaded(converter);
			fBounds = DRect.BadRect;
			foreach (CADEntity entity in fEntities)
			{
				entity.Loaded(converter);
				fBounds.Add(entity.Box);
			}
		}

		internal override DPoint[] GetBoxPoints()
		{
			return new DPoint[0];
		}

		internal override void Iterate(CADConverter converter, CADEntityProc start, CADEntityProc finish)
		{
			foreach (CADEntity entity in fEntities)
				entity.Iterate(converter, start, finish);
		}

		internal override void Move(DPoint offset)
		{
			foreach (CADEntity entity in fEntities)
				entity.Move(offset);
		}

		public override void Dispose()
		{
			fEntities.Clear();
			base.Dispose();
		}
	}
}
