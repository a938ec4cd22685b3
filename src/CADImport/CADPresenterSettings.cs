using System;

namespace CADImport
{
	/// <summary>
	/// Settings of a presenter or exporter; Assign copies another's.
	/// </summary>
	[Serializable]
	public class CADPresenterSettings
	{
		public virtual void Assign(CADPresenterSettings settings)
		{
		}
	}
}
