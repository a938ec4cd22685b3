using System;
using System.ComponentModel;
using CADImport;

namespace App.CadWrappers
{
    /// <summary>
    /// Point3DConverter for a Point3DExt: the point read from text is a Point3DExt, so it can be
    /// set where a Point3DExt is wanted.
    /// </summary>
    internal class Point3DExtConverter : Point3DConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object result = base.ConvertFrom(context, culture, value);
            Point3D pt = result as Point3D;
            if (pt == null || pt is Point3DExt)
                return result;
            return new Point3DExt(new DPoint(pt.X, pt.Y, pt.Z));
        }
    }
}
