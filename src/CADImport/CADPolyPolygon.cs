using System;

namespace CADImport
{
	/// <summary>
	/// A set of filled polygons.
	/// </summary>
	[Serializable]
	public class CADPolyPolygon : CADEntity
	{
	}
}
