using System;

namespace CADImport
{
	/// <summary>
	/// An entity drawn with a pen: lines, curves and polylines.
	/// </summary>
	[Serializable]
	public class CADPenLine : CADEntity
	{
		internal DPoint cfy;
	}
}
