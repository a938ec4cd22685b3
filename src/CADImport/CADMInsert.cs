/*
 * Adds column and row counts, each 1 by default, to a block insert; AssignEntity copies them after
 * the insert's own fields when the source is also one of these.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// A block reference repeated in rows and columns.
	/// </summary>
	[Serializable]
	public class CADMInsert : CADInsert
	{
		public override EntityType EntType
		{
			get { return EntityType.MInsert; }
		}

		public ushort NumCols { get; set; } = 1;

		public ushort NumRows { get; set; } = 1;

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADMInsert insert = source as CADMInsert;
			if (insert != null)
			{
				NumCols = insert.NumCols;
				NumRows = insert.NumRows;
			}
		}
	}
}
