using System;

namespace CADImport
{
	/// <summary>
	/// An entity that is one point of another entity.
	/// </summary>
	[Serializable]
	public class CADCustomVertex : CADEntity
	{
	}
}
