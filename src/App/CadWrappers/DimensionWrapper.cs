using CADImport;

namespace App.CadWrappers
{
    internal partial class DimensionWrapper
    {
        /// <summary>
        /// Writes an edit of the control point to the dimension's location and loads it again.
        /// </summary>
        private void ApplyControlPoint(Point3D value)
        {
            entity.Location = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }
    }
}
