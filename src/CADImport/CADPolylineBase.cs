using System;

namespace CADImport
{
	/// <summary>
	/// A curve made of points; bit 1 of Flags marks it closed.
	/// </summary>
	[Serializable]
	public class CADPolylineBase : CADPenLine
	{
		public bool Closed
		{
			get { return (Flags & 1) != 0; }
			set { Flags = value ? Flags | 1 : Flags & ~1; }
		}
	}
}
