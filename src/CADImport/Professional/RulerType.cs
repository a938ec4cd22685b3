namespace CADImport.Professional
{
	/// <summary>
	/// The measuring rulers: distance, polyline perimeter and polygon area.
	/// </summary>
	public enum RulerType
	{
		Ruler = 0,
		PolyRuler = 1,
		AreaRuler = 2
	}
}
