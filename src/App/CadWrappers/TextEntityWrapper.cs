using System;
using System.ComponentModel;
using CADImport;
using CADImport.FaceModule;

namespace App.CadWrappers
{
    /// <summary>
    /// Wraps a text entity and shows its text style.
    /// </summary>
    internal class TextEntityWrapper : EntityWrapper
    {
        internal TextEntityWrapper(CADEntity entity)
            : base(entity)
        {
        }

        [TypeConverter(typeof(TextStyleConverter))]
        [Category("Text"), Description("Gets or sets a style of the text.")]
        public virtual string TextStyle
        {
            get
            {
                CADStyle style = (entity as CADText).Style;
                return style != null ? style.Name : String.Empty;
            }
            set
            {
                // Only a style the drawing has is taken.
                if (DrawingHasStyle(value))
                {
                    (entity as CADText).Style = ObjEntity.cadImage.Converter.StyleByName(value);
                    ReloadEntity();
                }
            }
        }

        /// <summary>
        /// True when the drawing has a text style of this name (the case does not count).
        /// </summary>
        protected bool DrawingHasStyle(string styleName)
        {
            return ObjEntity.cadImage.Converter.FindByName<CADStyle>(ConvSection.Styles, styleName) != null;
        }
    }
}
