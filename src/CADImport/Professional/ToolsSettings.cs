namespace CADImport.Professional
{
	/// <summary>
	/// Settings of the editing tools.
	/// </summary>
	public static class ToolsSettings
	{
		/// <summary>
		/// The number of decimals points are rounded to before Join compares them.
		/// </summary>
		public static int Precision = 3;

		/// <summary>
		/// When true, Join shows a message box for an entity that cannot start a join.
		/// </summary>
		public static bool ShowJoinErrorMessage = false;
	}
}
