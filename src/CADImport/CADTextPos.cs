using System;

namespace CADImport
{
	/// <summary>
	/// Where a piece of text stands in its paragraph.
	/// </summary>
	[Serializable]
	public class CADTextPos
	{
	}
}
