/*
 * Reports layouts and sort-ents tables as added without passing them to the base table; other
 * entities go through normally.
 */
using System;

namespace CADImport
{
	[Serializable]
	public class CADSection : CADTable
	{
		public override bool AddEntity(CADEntity entity)
		{
			if (entity is CADLayout || entity is CADSortEntsTable)
				return true;
			return base.AddEntity(entity);
		}

		protected override void ChangeHandle(CADConverter conv)
		{
		}

	}

}
