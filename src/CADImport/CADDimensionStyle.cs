using System;

namespace CADImport
{
	/// <summary>
	/// A dimension style.
	/// </summary>
	[Serializable]
	public class CADDimensionStyle : CADPenTableItem
	{
	}
}
