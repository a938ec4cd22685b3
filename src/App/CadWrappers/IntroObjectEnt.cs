/*
 * Supplies property-grid support for the CAD wrappers: a drop-down of alignment names, a solid
 * wrapper whose four corners can be edited, and converters that show Vertex3D and Point3D values
 * as text. SolidWrapper copies the solid's corners into rounded Point3D objects in Initialize and
 * subscribes ApplyVertex to each copy's ChangeValue event. Its vertex setters record the edited
 * index in editedVertex, copy the coordinates and then call ApplyVertex. Point3DConverter writes a
 * point as "X; Y; Z" using CADConst.culture and parses the same form back, which lets a point be
 * typed into a single text cell.
 */
using System;
using System.ComponentModel;
using CADImport;
using System.ComponentModel.Design;
using System.Drawing;
using CADImport.FaceModule;
namespace App.CadWrappers
{
    internal class AlignmentConverter : StringConverter
    {
        /// <summary>
        /// The twelve names offered in the drop-down, listed in this order.
        /// </summary>
        public static readonly System.Collections.ArrayList AlignConst = new System.Collections.ArrayList { "Left", "Center", "Right", "Bottom-left", "Bottom-center", "Bottom-right", "Middle-Left", "Middle-center", "Middle-right", "Top-left", "Top-center", "Top-right" };

        /// <summary>
        /// Returning true makes the grid show a drop-down. GetStandardValuesExclusive is not
        /// overridden, so its TypeConverter default of false still lets the user type a name that
        /// is not in the list.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(AlignConst);
        }
    }
    /// <summary>
    /// Wraps a CADSolid entity and exposes its four vertices.
    /// </summary>
    internal partial class SolidWrapper : EntityWrapper
    {
        /// <summary>
        /// Index 0–3 of the vertex last assigned through a vertex property setter. Edits of a
        /// single coordinate reach ApplyVertex through ChangeValue without changing this field, so
        /// it keeps the index from the last whole-vertex assignment.
        /// </summary>
        short editedVertex;
        /// <summary>
        /// Rounded copies of the solid's corners: index 0 comes from Point, 1 from Point1, 2 from
        /// Point2 and 3 from Point3.
        /// </summary>
        CADImport.Point3D[] points;

        [Category("Geometry"), Description("Gets or sets a first vertex of the solid.")]
        public Point3D FirstVertex
        {
            get
            {
                return points[0];
            }
            set
            {
                // editedVertex is set before the coordinates are copied, so every ApplyVertex call
                // raised by those copies already sees index 0.
                editedVertex = 0;
                // Each coordinate write raises ChangeValue on points[0], so ApplyVertex runs three
                // times with points[0] before the explicit call below with value.
                points[0].X = value.X;
                points[0].Y = value.Y;
                points[0].Z = value.Z;
                ApplyVertex(value);
            }
        }

        internal SolidWrapper(CADSolid ent)
            : base(ent)
        { }

        /// <summary>
        /// Builds the four vertex copies from the wrapped CADSolid. Each copy is rounded to
        /// CADConst.RoundDigits decimal places so the grid shows short values.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Initializing array by points.
            points = new Point3D[4];

            // Every copy is a new Point3D, so edits change only the copy until ApplyVertex acts on
            // them.
            points[0] = new Point3D((EntityBase as CADSolid).Point);
            points[0].RoundCoordinates();

            points[1] = new Point3D((EntityBase as CADSolid).Point1);
            points[1].RoundCoordinates();

            points[2] = new Point3D((EntityBase as CADSolid).Point2);
            points[2].RoundCoordinates();

            points[3] = new Point3D((EntityBase as CADSolid).Point3);
            points[3].RoundCoordinates();


            // Add event procesing.
            for (int i = 0; i < 4; i++)
            {
                // After this, editing a single coordinate in the grid reaches ApplyVertex
                // without going through a vertex property setter.
                points[i].ChangeValue += new PointValueChange(ApplyVertex);
            }
        }

        [Category("Geometry"), Description("Gets or sets a second vertex of the solid.")]
        public Point3D SecondVertex
        {
            get
            {
                return points[1];
            }
            set
            {
                // Same sequence as FirstVertex, applied to index 1.
                editedVertex = 1;
                points[1].X = value.X;
                points[1].Y = value.Y;
                points[1].Z = value.Z;
                ApplyVertex(value);
            }
        }

        [Category("Geometry"), Description("Gets or sets a third vertex of the solid.")]
        public Point3D ThirdVertex
        {
            get
            {
                return points[2];
            }
            set
            {
                // Same sequence as FirstVertex, applied to index 2.
                editedVertex = 2;
                points[2].X = value.X;
                points[2].Y = value.Y;
                points[2].Z = value.Z;
                ApplyVertex(value);
            }
        }
        [Category("Geometry"), Description("Gets or sets a fourth vertex of the solid.")]
        public Point3D FourthVertex
        {
            get
            {
                return points[3];
            }
            set
            {
                // Same sequence as FirstVertex, applied to index 3.
                editedVertex = 3;
                points[3].X = value.X;
                points[3].Y = value.Y;
                points[3].Z = value.Z;
                ApplyVertex(value);
            }
        }
    }


    /// <summary>
    /// Shows a collapsed Vertex3D as "Vertex n", for example "Vertex 3", while
    /// ExpandableObjectConverter still lists its properties when expanded. Neither Vertex3D
    /// constructor sets vertexNumber, so it reads 0 unless other code assigns it.
    /// </summary>
    internal class Vertex3DConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Vertex3D)
            {
                Vertex3D pt = (Vertex3D)value;
                return "Vertex " + pt.vertexNumber ;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class Point3DConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Declares that conversion to Point3D is possible; ConvertTo below handles only
            // string, so other targets go to the base class.
            if (destinationType == typeof(Point3D))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepting string input is what lets the grid parse a point typed into its text cell.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Point3D)
            {
                Point3D pt = (Point3D)value;
                // The separator is a semicolon followed by a space. ConvertFrom takes the text after
                // each semicolon, with or without the space.
                return pt.X.ToString(CADConst.culture) + "; " + pt.Y.ToString(CADConst.culture) + "; " + pt.Z.ToString(CADConst.culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // A missing semicolon makes IndexOf return -1, so Substring(0, -1) throws; that
                // error, or a parse failure on text such as "a; 2; 3", is caught below and
                // rethrown as ArgumentException.
                try
                {
                    string s = (string)value;
                    // 1; 2; 3
                    Point3D pt = new Point3D();
                    // Example: for "1; 2; 3", X is read from "1", the rest becomes " 2; 3", Y is
                    // read from "2", and Z is read from the trimmed "3".
                    int i = s.IndexOf(";");
                    // The new Point3D has no ChangeValue subscribers, so these coordinate writes
                    // raise events that no handler receives.
                    pt.X = double.Parse(s.Substring(0, i), CADConst.culture);
                    // The number parse skips the spaces that may follow a semicolon.
                    s = s.Substring(i + 1);
                    i = s.IndexOf(";");
                    pt.Y = double.Parse(s.Substring(0, i), CADConst.culture);
                    s = s.Substring(i + 1);
                    // Z takes everything after the second semicolon, so "1; 2; 3; 4" tries to
                    // parse "3; 4" and fails.
                    pt.Z = double.Parse(s.Trim(), CADConst.culture);
                    return pt;
                }
                catch
                {
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type Point3D");
                }
            }
            // Values that are not strings are passed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }

}
