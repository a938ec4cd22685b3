namespace CADImport
{
	/// <summary>
	/// Called when the bulge or a width of a polyline vertex shown in a property grid changes.
	/// </summary>
	public delegate void VertexValueChange(Vertex3D val);
}
