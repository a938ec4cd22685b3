/*
 * Entity kinds with explicit numbers, with None at -1. The numbers are fixed rather than
 * positional, and some integers, such as 6, 18 and 28, belong to no kind.
 */
namespace CADImport
{
	/// <summary>
	/// The kind of an entity.
	/// </summary>
	public enum EntityType
	{
		None = -1,
		ACADTable = 0,
		Arc = 1,
		Attdef = 2,
		Attrib = 3,
		Body = 4,
		Circle = 5,
		DWGPolyline = 7,
		Dimension = 8,
		DimensionArc = 9,
		DimensionRadialLarge = 10,
		Ellipse = 11,
		FlatHatch = 12,
		FlatPoly = 13,
		Hatch = 14,
		ImageEnt = 15,
		Insert = 16,
		LWPolyline = 17,
		Line = 19,
		MInsert = 20,
		MPolygon = 21,
		MText = 22,
		Ole2Frame = 23,
		Point = 24,
		Polyline = 25,
		Region = 26,
		Solid = 27,
		Spline = 29,
		Surface = 30,
		Text = 31,
		Trace = 32,
		Vertex = 33,
		_3DSolid = 34
	}
}
