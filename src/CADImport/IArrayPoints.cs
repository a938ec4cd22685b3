namespace CADImport
{
	/// <summary>
	/// Read access to a list of points, whatever their own type.
	/// </summary>
	public interface IArrayPoints
	{
		int PointsCount();
		DPoint GetPoint(int index);
	}
}
