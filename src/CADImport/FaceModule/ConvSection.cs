namespace CADImport.FaceModule
{
	/// <summary>
	/// The sections of a converter.
	/// </summary>
	public enum ConvSection
	{
		Entities = 0,
		Blocks = 1,
		BlockRecords = 2,
		Layers = 3,
		LTypes = 4,
		Styles = 5,
		DimStyles = 6
	}
}
