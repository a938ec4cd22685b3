using System;

namespace CADImport
{
	/// <summary>
	/// A table, drawn through the entities of its block.
	/// </summary>
	[Serializable]
	public class CADAcadTable : CADInsert
	{
		public override EntityType EntType
		{
			get { return EntityType.ACADTable; }
		}
	}
}
