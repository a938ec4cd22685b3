using System;

namespace CADImport.DXF
{
	/// <summary>
	/// A reference to an external DXF drawing.
	/// </summary>
	[Serializable]
	public class DXFReference
	{
	}
}
