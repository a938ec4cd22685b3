namespace CADImport
{
	/// <summary>
	/// Called when a coordinate of a point shown in a property grid changes.
	/// </summary>
	public delegate void PointValueChange(Point3D val);
}
