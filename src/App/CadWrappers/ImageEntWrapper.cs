/*
 * Exposes a wrapped image entity's location, width and height as editable grid properties.
 * Location is served from a local Point3D copy made in Initialize, whose ChangeValue event is
 * subscribed to ApplyLocation, so editing one coordinate in the grid also reaches ApplyLocation.
 * Width and Height read and write the entity directly, and return 0 when the wrapped entity is not
 * a CADImageEnt.
 */
using CADImport;
using System.ComponentModel;

using CADImport.FaceModule;
using System.Drawing;


namespace App.CadWrappers
{
    /// <summary>
    /// Wraps a CADImageEnt entity.
    /// </summary>
    internal partial class ImageEntWrapper : EntityWrapper
    {
        /// <summary>
        /// Copy of the entity's Point, built in Initialize; until then the Location getter returns
        /// null.
        /// </summary>
        internal Point3D locationPoint;

        [Category("Geometry"), Description("Gets or sets a location point of the ImageEnt.")]
        public Point3D Location
        {
            get
            {
                return locationPoint;
            }
            set
            {
                // Once Initialize has subscribed ApplyLocation, each of these three writes raises
                // ChangeValue, so ApplyLocation runs with locationPoint three times before the
                // call with value.
                locationPoint.X = value.X;
                locationPoint.Y = value.Y;
                locationPoint.Z = value.Z;
                ApplyLocation(value);
            }
        }

        [Category("Geometry"), Description("Gets or sets a width of the CADImageEnt.")]
        public double Width
        {
            get
            {
                if (EntityBase is CADImageEnt)
                    return (EntityBase as CADImageEnt).Width;
                return 0;
            }
            set
            {
                // Zero or negative values are ignored without error, so setting Width to -5 leaves
                // the old width in place.
                if ((EntityBase is CADImageEnt) && value > 0)
                    (EntityBase as CADImageEnt).Width = value;
            }
        }

        [Category("Geometry"), Description("Gets or sets a height of the CADImageEnt.")]
        public double Height
        {
            get
            {
                if (EntityBase is CADImageEnt)
                    return (EntityBase as CADImageEnt).Height;
                return 0;
            }
            set
            {
                // As with Width, values of zero or less are dropped silently.
                if ((EntityBase is CADImageEnt) && value > 0)
                    (EntityBase as CADImageEnt).Height = value;
            }
        }

        internal ImageEntWrapper(CADImageEnt ent)
            : base(ent)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            locationPoint = new Point3D((EntityBase as CADImageEnt).Point);
            // This subscription makes single-coordinate edits in the grid reach ApplyLocation
            // without passing through the Location setter.
            locationPoint.ChangeValue += new PointValueChange(ApplyLocation);
        }
    }
}
