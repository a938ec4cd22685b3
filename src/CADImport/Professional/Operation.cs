namespace CADImport.Professional
{
	/// <summary>
	/// What an undo record did to its entities.
	/// </summary>
	public enum Operation
	{
		Create = 0,
		Change = 1
	}
}
