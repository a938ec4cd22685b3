using System;

namespace CADImport
{
	/// <summary>
	/// A named item of one of the drawing's tables.
	/// </summary>
	[Serializable]
	public class CADPenTableItem : CADEntity
	{
		public string Name { get; set; } = string.Empty;

		public string EntName
		{
			get { return Name; }
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADPenTableItem item = source as CADPenTableItem;
			if (item != null)
				Name = item.Name;
		}
	}
}
