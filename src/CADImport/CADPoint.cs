using System;

namespace CADImport
{
	/// <summary>
	/// A single point.
	/// </summary>
	[Serializable]
	public class CADPoint : CADEntity
	{
		public override EntityType EntType
		{
			get { return EntityType.Point; }
		}
	}
}
