using CADImport;

namespace App.CadWrappers
{
    internal partial class ArcWrapper
    {
        /// <summary>
        /// Moves the arc's center to the edited point and loads it again.
        /// </summary>
        private void ApplyCenterPoint(Point3D value)
        {
            entity.Point = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }
    }
}
