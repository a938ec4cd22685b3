/*
 * A filled-in block attribute that reports EntityType.Attrib and keeps Value tied to Text.
 */
using System;

namespace CADImport
{
	/// <summary>
	/// Заполненный атрибут блока
	/// </summary>
	[Serializable()]
	public class CADAttrib : CADAttdef
	{
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			// Value and Text are copied only from another attribute; other sources get just the
			// base copy.
			if((source as CADAttrib) != null)
			{
				CADAttrib attrSrc = source as CADAttrib;
				Value = attrSrc.Value;
				Text = attrSrc.Text;
			}
		}
		public CADAttrib() : base()
		{
		}
		public override EntityType EntType 
		{
			get 
			{
				return EntityType.Attrib;
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public override string Value 
		{
			get { return base.Value; }
			set 
			{
				// Text is set first, then _value takes Text's resulting content, so both stay
				// equal.
				Text = value; 
				_value = Text;
			}
		}
		/// <summary>
		/// Имя атрибута
		/// </summary>
		public override string Tag 
		{
			get { return base.Tag; }
			set { _tag = value; }
		}
	}
}
