using System;

namespace CADImport.Export
{
	/// <summary>
	/// Settings of an export.
	/// </summary>
	[Serializable]
	public class ExportSettings : CADPresenterSettings
	{
	}
}
