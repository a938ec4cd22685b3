namespace CADImport.GBR
{
	/// <summary>
	/// The shape of a Gerber aperture.
	/// </summary>
	public enum ApertureType
	{
	}
}
