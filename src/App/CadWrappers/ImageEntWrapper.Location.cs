using CADImport;

namespace App.CadWrappers
{
    internal partial class ImageEntWrapper
    {
        /// <summary>
        /// Moves the image to the edited location and loads it again.
        /// </summary>
        private void ApplyLocation(Point3D value)
        {
            EntityBase.Point = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }
    }
}
