namespace CADImport.Professional
{
	/// <summary>
	/// What a polyline ruler gives besides its segments: the perimeter.
	/// </summary>
	public interface IPolyRulerMeasure
	{
		decimal GetPerimeter();
	}
}
