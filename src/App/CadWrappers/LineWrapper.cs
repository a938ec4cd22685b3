using CADImport;

namespace App.CadWrappers
{
    internal partial class LineWrapper
    {
        /// <summary>
        /// Writes an edit of the start point to the line and loads it again.
        /// </summary>
        private void ApplyStartPoint(Point3D value)
        {
            (entity as CADLine).Point = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }

        /// <summary>
        /// Writes an edit of the end point to the line and loads it again.
        /// </summary>
        private void ApplyEndPoint(Point3D value)
        {
            (entity as CADLine).Point1 = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }
    }
}
