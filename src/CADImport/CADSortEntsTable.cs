using System;

namespace CADImport
{
	/// <summary>
	/// The draw order of a drawing's entities.
	/// </summary>
	[Serializable]
	public class CADSortEntsTable : CADEntity
	{
	}
}
