namespace CADImport.Export
{
	/// <summary>
	/// An HPGL command that an export may leave out.
	/// </summary>
	public enum HPGLCmd
	{
	}
}
