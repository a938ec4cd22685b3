using System;

namespace CADImport
{
	/// <summary>
	/// Drawing section that keeps ordinary entities and silently drops layouts and sort tables.
	/// </summary>
	[Serializable]
	public class CADSection : CADTable
	{
		public override bool AddEntity(CADEntity E)
		{
			bool result = true;
			// Layouts and sort tables are reported as added without being stored.
			if (E is CADLayout || E is CADSortEntsTable)
				return result;
			result = base.AddEntity(E);
			return result;
		}

		protected override void ChangeHandle(CADConverter conv)
		{
		}

	}

}
