using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CADImport;

namespace Editing {
    internal partial class LineRuler {
        /// <summary>
        /// Starts a measurement with its start point only.
        /// </summary>
        protected void StartMeasure() {
            Points.Clear();
            ScreenPoints.Clear();
            Points.Add(DPoint.Empty);
            ScreenPoints.Add(System.Drawing.Point.Empty);
        }

        /// <summary>
        /// Sets the point of that index to the drawing point under the pixel.
        /// </summary>
        protected void SetPoint(int index, int x, int y) {
            ScreenPoints[index] = new System.Drawing.Point(x, y);
            Points[index] = ToWorldPoint(ScreenPoints[index]);
        }

        /// <summary>
        /// Gives the measurement its end point, at the start point until the move sets it.
        /// </summary>
        protected void PrepareMove() {
            if (Points.Count < 2) {
                Points.Add(Points[0]);
                ScreenPoints.Add(ScreenPoints[0]);
            }
        }

        /// <summary>
        /// Moves the end point under the pixel and measures the segment from the start point.
        /// </summary>
        protected void UpdateEndPoint(int x, int y) {
            SetPoint(1, x, y);
            OriginalDistance = DPoint.Distance(Points[0], Points[1]);
            Distance = MeasureFormat.Round(OriginalDistance, Settings.Precision);
            DeltaX = MeasureFormat.Round(System.Math.Abs(Points[1].X - Points[0].X), Settings.Precision);
            DeltaY = MeasureFormat.Round(System.Math.Abs(Points[1].Y - Points[0].Y), Settings.Precision);
            Angle = MeasureFormat.Round(DPoint.GetAngle(Points[0], Points[1]), Settings.Precision);
        }

        /// <summary>
        /// The drawing point under the pixel: CADPresenter.GetPoint the other way round.
        /// </summary>
        protected DPoint ToWorldPoint(System.Drawing.Point location) {
            RectangleF r = Image.DrawRect;
            DRect ext = Image.Extents;
            return new DPoint(ext.left + (location.X - r.Left) * ext.Width / r.Width,
                ext.top - (location.Y - r.Top) * ext.Height / r.Height, 0);
        }

        /// <summary>
        /// Draws the segment in the settings' colour and pen width, with its length in the
        /// settings' font when IsViewSegmentValue is set.
        /// </summary>
        protected void DrawSegment(Graphics g, Segment segment) {
            System.Drawing.Point p1 = Image.Painter.GetPoint(segment.Endpoints[0]);
            System.Drawing.Point p2 = Image.Painter.GetPoint(segment.Endpoints[1]);
            using (Pen pen = new Pen(Settings.Color, Settings.PenWidth)) {
                g.DrawLine(pen, p1, p2);
            }
            if (Settings.IsViewSegmentValue && Settings.Font != null) {
                decimal length = MeasureFormat.Round(DPoint.Distance(segment.Endpoints[0], segment.Endpoints[1]), Settings.Precision);
                using (Brush brush = new SolidBrush(Settings.Color)) {
                    g.DrawString("Distance = " + length.ToString(), Settings.Font, brush, (p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                }
            }
        }

        /// <summary>
        /// The wheel zooms the drawing: the segments are drawn again where their points now lie.
        /// </summary>
        protected void Control_MouseWheel(object sender, MouseEventArgs e) {
            drawingControl.Invalidate();
        }
    }
}
