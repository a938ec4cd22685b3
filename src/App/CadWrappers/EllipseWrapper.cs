using CADImport;

namespace App.CadWrappers
{
    internal partial class EllipseWrapper
    {
        /// <summary>
        /// Moves the ellipse's center to the edited point and loads it again; the axis goes along.
        /// </summary>
        private void ApplyCenterPoint(Point3D value)
        {
            entity.Point = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }

        /// <summary>
        /// Makes the edited point the end of the major axis (RadPt) and loads the ellipse again.
        /// </summary>
        private void ApplyRadialPoint(Point3D value)
        {
            CADEllipse ellipse = entity as CADEllipse;
            ellipse.SMAxis = new DPoint(value.X, value.Y, value.Z) - ellipse.Point;
            ReloadEntity();
        }
    }
}
