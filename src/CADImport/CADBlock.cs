using System;

namespace CADImport
{
	/// <summary>
	/// A named group of entities that inserts place in the drawing; Point is its base point.
	/// </summary>
	[Serializable]
	public class CADBlock : CADGroup
	{
		public string Name { get; set; } = string.Empty;

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADBlock block = source as CADBlock;
			if (block != null)
				Name = block.Name;
		}
	}
}
