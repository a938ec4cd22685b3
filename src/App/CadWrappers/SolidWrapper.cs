using System;
using CADImport;

namespace App.CadWrappers
{
    internal partial class SolidWrapper
    {
        /// <summary>
        /// Moves the edited vertex of the solid and loads it again. A point of the grid tells its
        /// own vertex; a value given to a vertex property is the vertex that setter recorded.
        /// </summary>
        private void ApplyVertex(Point3D value)
        {
            int i = Array.IndexOf(points, value);
            if (i < 0)
                i = editedVertex;
            DPoint pt = new DPoint(value.X, value.Y, value.Z);
            CADSolid solid = EntityBase as CADSolid;
            if (i == 0)
                solid.Point = pt;
            else if (i == 1)
                solid.Point1 = pt;
            else if (i == 2)
                solid.Point2 = pt;
            else
                solid.Point3 = pt;
            ReloadEntity();
        }
    }
}
