using System;

namespace CADImport
{
	/// <summary>
	/// The font a piece of text is drawn with.
	/// </summary>
	[Serializable]
	public class FontParams
	{
	}
}
