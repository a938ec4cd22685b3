using System;

namespace CADImport
{
	/// <summary>
	/// A line type: its dashes, gaps and shapes; with none it is solid.
	/// </summary>
	[Serializable]
	public class CADLineType : CADPenTableItem
	{
		private CADCollection<LTypeElementStruct> elements = new CADCollection<LTypeElementStruct>();

		public CADCollection<LTypeElementStruct> Elements
		{
			get { return elements; }
		}

		public bool IsSolid()
		{
			return elements.Count == 0;
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADLineType lineType = source as CADLineType;
			if (lineType != null && lineType != this)
				elements = (CADCollection<LTypeElementStruct>)lineType.elements.Clone();
		}
	}
}
