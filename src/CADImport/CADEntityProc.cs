namespace CADImport
{
	/// <summary>
	/// Called for each entity while a drawing is walked.
	/// </summary>
	public delegate void CADEntityProc(CADEntity entity);
}
