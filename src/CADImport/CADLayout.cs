using System;

namespace CADImport
{
	/// <summary>
	/// A layout: the entities shown together on one sheet.
	/// </summary>
	[Serializable]
	public class CADLayout : CADGroup
	{
		public CADLayout()
		{
		}

		internal CADLayout(CADEntityCollection entities)
		{
			fEntities = entities;
		}
	}
}
