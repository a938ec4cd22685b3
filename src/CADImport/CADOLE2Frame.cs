using System;

namespace CADImport
{
	/// <summary>
	/// An embedded OLE object.
	/// </summary>
	[Serializable]
	public class CADOLE2Frame : CADEntity
	{
		public override EntityType EntType
		{
			get { return EntityType.Ole2Frame; }
		}

		public string EntName { get; set; } = string.Empty;
	}
}
