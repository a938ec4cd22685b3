using System;

namespace CADImport
{
	/// <summary>
	/// A dimension, drawn through the entities of its block.
	/// </summary>
	[Serializable]
	public class CADDimension : CADInsert
	{
		public override EntityType EntType
		{
			get { return EntityType.Dimension; }
		}
	}
}
