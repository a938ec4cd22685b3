using System.Collections.Generic;
using System.ComponentModel;
using CADImport;
using CADImport.FaceModule;

namespace App.CadWrappers
{
    /// <summary>
    /// Supplies the names of the drawing's text styles as a drop-down list in the property grid.
    /// </summary>
    internal class TextStyleConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> names = new List<string>();
            if (ObjEntity.cadImage != null)
                foreach (CADEntity item in ObjEntity.cadImage.Converter.GetSection(ConvSection.Styles).Entities)
                    if (item is CADStyle)
                        names.Add((item as CADStyle).Name);
            return new StandardValuesCollection(names);
        }
    }
}
