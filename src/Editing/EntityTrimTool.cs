/*
 * Trims a CAD entity against the cutting polyline given at construction, sending lines, circles
 * and arcs to the base curve trim and polylines to the polyline trim. Splines are first converted
 * to a polyline. Only if that trim succeeds is the spline removed from the image and replaced by
 * the trimmed polyline.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using CADImport;

namespace Editing
{
    class EntityTrimTool : GeometryHelper
    {
        public EntityTrimTool(
            CADImage image,
            CADPolyLine cuttingPolyline)
            : base(image, cuttingPolyline)
        {
        }

        /// <summary>
        /// Entity types not named in the switch return false, and the entity is left untouched.
        /// </summary>
        public override bool Trim(CADEntity entityToTrim, DPoint mousePoint)
        {
            switch (entityToTrim.EntType)
            {
                case EntityType.Line:
                    return this.TrimCurve(entityToTrim as CADLine, mousePoint);

                case EntityType.Polyline:
                case EntityType.LWPolyline:
                    return this.TrimPolyline(entityToTrim as CADPolyLine, mousePoint);

                case EntityType.Circle:
                case EntityType.Arc:
                    return this.TrimCurve(entityToTrim as CADCircle, mousePoint);

                case EntityType.Spline:

                    #region Spline

                    CADPolyLine polyline = CADImport.Professional.Tool.ConvertSplineToPoly(entityToTrim as CADSpline);

                    this.PrepareEntity(polyline);

                    // If the trim fails, the converted polyline is dropped and the original spline
                    // stays in the image.
                    if (this.TrimPolyline(polyline, mousePoint))
                    {
                        this.cadImage.RemoveEntity(entityToTrim);
                        this.AddEntity(polyline);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                    #endregion

                default:
                    return false;
            }
        }
    }
}
