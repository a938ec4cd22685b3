namespace CADImport.Professional
{
	/// <summary>
	/// What an area ruler gives besides its outline: the area of the closed polygon.
	/// </summary>
	public interface IAreaRulerMeasure
	{
		decimal GetArea();
	}
}
