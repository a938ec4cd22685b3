namespace CADImport.Professional
{
	/// <summary>
	/// How measures are rounded; the name after "precision" is the number format, with '_' for
	/// the decimal point (precision0_00 gives two decimals).
	/// </summary>
	public enum Precision
	{
		precision0_00 = 0
	}
}
