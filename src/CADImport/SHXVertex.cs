using System;

namespace CADImport
{
	/// <summary>
	/// A point of an SHX shape.
	/// </summary>
	[Serializable]
	public struct SHXVertex
	{
	}
}
