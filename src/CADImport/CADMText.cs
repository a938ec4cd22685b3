using System;

namespace CADImport
{
	/// <summary>
	/// Multiline text, drawn through the entities of its block.
	/// </summary>
	[Serializable]
	public class CADMText : CADInsert
	{
		public override EntityType EntType
		{
			get { return EntityType.MText; }
		}

		public string Text { get; set; } = string.Empty;

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADMText text = source as CADMText;
			if (text != null)
				Text = text.Text;
		}
	}
}
