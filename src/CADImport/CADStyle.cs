using System;

namespace CADImport
{
	/// <summary>
	/// A text style.
	/// </summary>
	[Serializable]
	public class CADStyle : CADPenTableItem
	{
	}
}
