using System;
using CADImport;

namespace App.CadWrappers
{
    internal partial class InsertWrapper
    {
        /// <summary>
        /// Moves the insert, with its attributes, to the edited location and loads it again.
        /// </summary>
        private void ApplyLocation(Point3D value)
        {
            DPoint offset = new DPoint(value.X, value.Y, value.Z) - entity.Point;
            entity.ChangeEntity(offset.X, offset.Y, offset.Z, ObjEntity.cadImage.Converter);
        }

        /// <summary>
        /// Writes an edit of the scale to the insert and loads it again.
        /// </summary>
        private void ApplyScale(Point3D value)
        {
            (entity as CADInsert).Scale = new DPoint(value.X, value.Y, value.Z);
            ReloadEntity();
        }

        /// <summary>
        /// Shifts the point so that basePoint becomes the origin, or back when back is true.
        /// </summary>
        protected DPoint TransformPoint(DPoint point, DPoint basePoint, bool back)
        {
            return back ? point + basePoint : point - basePoint;
        }

        /// <summary>
        /// Turns the point about the origin by the angle in degrees, counter-clockwise.
        /// </summary>
        protected DPoint TransformPoint(DPoint point, double angle)
        {
            double a = angle * Math.PI / 180;
            double cos = Math.Cos(a), sin = Math.Sin(a);
            return new DPoint(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos, point.Z);
        }
    }
}
