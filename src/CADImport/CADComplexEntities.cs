/*
 * Defines editable point and vertex values for the property grid. Point3D holds three coordinates
 * and raises ChangeValue after every single coordinate write, so a subscriber sees each change as
 * it happens. Point3DExt differs from Point3D only in its converter. Vertex3D copies a polyline
 * vertex's position, bulge and widths, each rounded to CADConst.RoundDigits places, and raises its
 * own ChangeValue when the bulge or a width changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using CADImport;
using TypeConverter = System.ComponentModel.TypeConverter;
using ExpandableObjectConverter = System.ComponentModel.ExpandableObjectConverter;

namespace CADImport
{
    [Description("Expand to see the spelling options for the application.")]
    [System.ComponentModel.TypeConverterAttribute(typeof(App.CadWrappers.Point3DConverter))]
    public class Point3D
    {
        public const bool locked = true;
        double _x, _y, _z;

        internal int index = 0;
        public event PointValueChange ChangeValue;
        /// <summary>
        /// With no subscribers, this does nothing.
        /// </summary>
        public void OnValueChange(Point3D val)
        {
            if (ChangeValue != null)
                ChangeValue(val);
        }
        /// <summary>
        /// Math.Round rounds halves to even by default. Because each rounding goes through a
        /// setter, this raises ChangeValue three times; the wrappers shown call it before they
        /// subscribe, so no handler runs then.
        /// </summary>
        internal void RoundCoordinates()
        {
            X = Math.Round(X, CADConst.RoundDigits);
            Y = Math.Round(Y, CADConst.RoundDigits);
            Z = Math.Round(Z, CADConst.RoundDigits);
        }

        /// <summary>
        /// Initilize a new Vertex using a DPoint
        /// </summary>
        /// <param name="val"></param>
        public Point3D(DPoint val)
        {
            // Fields are written directly, so construction raises no ChangeValue.
            _x = val.X;
            _y = val.Y;
            _z = val.Z;
        }

        /// <summary>
        /// Initilize a new Vertex
        /// </summary>
        public Point3D()
        {
        }

        [Description("X coordinate")]
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                // The event fires after the field is stored, so a handler reads the new value. It
                // fires even when the value is unchanged.
                _x = value;
                OnValueChange(this);
            }
        }
        [Description("Y coordinate")]
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                OnValueChange(this);

            }

        }
        [Description("Z coordinate")]
        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                _z = value;
                OnValueChange(this);
            }
        }
    }
    [System.ComponentModel.TypeConverterAttribute(typeof(App.CadWrappers.Point3DExtConverter))]
    [Description("Expand to see the spelling options for the application.")]
    public class Point3DExt : Point3D
    {
        /// <summary>
        /// Initilize a new Vertex using a DPoint
        /// </summary>
        /// <param name="val"></param>
        public Point3DExt(DPoint val)
            : base(val)
        {
        }

    }

    /// <summary>
    /// A point on a polyline including bulge and width of each segment.
    /// </summary>
    [Description("Expand to see the spelling options for the application.")]
    [System.ComponentModel.TypeConverterAttribute(typeof(App.CadWrappers.Vertex3DConverter))]
    public class Vertex3D
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        Point3DExt _pt;
        double _bulge = 0.0;
        float _startWidth;
        float _endWidth;
        internal int vertexNumber;

        private double Round(double a)
        {
            return Math.Round(a, CADConst.RoundDigits);
        }

        private float Round(float a)
        {
            // The rounding is done in double and then cast to float, so the stored value is the
            // nearest float and may not have exactly RoundDigits places.
            return (float)Math.Round(a, CADConst.RoundDigits);
        }
        public event VertexValueChange ChangeValue;

        public void OnValueChange(Vertex3D val)
        {
            if (ChangeValue != null)
                ChangeValue(val);
        }

        /// <summary>
        /// Copies the vertex's world position, bulge and widths, each rounded to CADConst.RoundDigits places.
        /// Later edits change only this copy until a ChangeValue handler pushes them to the entity.
        /// </summary>
        internal Vertex3D(CADVertex vertex)
        {
            _pt = new Point3DExt(vertex.WorldPos);
            _pt.RoundCoordinates();
            _bulge = Round(vertex.Bulge);
            _startWidth = Round(vertex.StartWidth);
            _endWidth = Round(vertex.EndWidth);
        }

        /// <summary>
        /// Initilize a new Vertex
        /// </summary>
        public Vertex3D()
        {
        }

        [Description("Point")]
        public Point3DExt Point
        {
            get { return _pt; }
            // Replacing the point raises no ChangeValue on the vertex. Coordinate edits on the
            // point raise only the point's own event, not the vertex's.
            set { _pt = value; }
        }
        [Description("Bulge")]
        public double Bulge
        {
            get
            {
                return _bulge;
            }
            set
            {
                _bulge = value;
                OnValueChange(this);
            }
        }
        [Description("Start width")]
        public float StartWidth
        {
            get
            {
                return _startWidth;
            }
            set
            {
                _startWidth = value;
                OnValueChange(this);
            }
        }

        [Description("End width")]
        public float EndWidth
        {
            get
            {
                return _endWidth;
            }
            set
            {
                _endWidth = value;
                OnValueChange(this);
            }
        }
    }


}
