using System;

namespace CADImport
{
	/// <summary>
	/// An attribute definition of a block: a tagged text with a default value.
	/// </summary>
	[Serializable]
	public class CADAttdef : CADText
	{
		protected string _value;
		protected string _tag;

		public override EntityType EntType
		{
			get { return EntityType.Attdef; }
		}

		public bool Visible { get; set; } = true;

		public virtual string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public virtual string Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADAttdef attdef = source as CADAttdef;
			if (attdef != null)
			{
				_value = attdef._value;
				_tag = attdef._tag;
				Visible = attdef.Visible;
			}
		}
	}
}
