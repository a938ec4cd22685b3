using System.Collections.Generic;
using System.Drawing;
using CADImport;

namespace Editing {
    internal partial class AreaRuler {
        /// <summary>
        /// The area of the polygon through the vertices (shoelace formula), rounded to the
        /// precision.
        /// </summary>
        private decimal CalculateArea() {
            double sum = 0;
            for (int i = 0; i < vertices.Count; i++) {
                DPoint a = vertices[i];
                DPoint b = vertices[(i + 1) % vertices.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return MeasureFormat.Round(System.Math.Abs(sum) / 2, Settings.Precision);
        }

        /// <summary>
        /// Draws the open outline through the vertices in the settings' colour and pen width.
        /// </summary>
        private void DrawVertices(Graphics g, List<DPoint> vertices) {
            using (Pen pen = new Pen(Settings.Color, Settings.PenWidth)) {
                g.DrawLines(pen, vertices.ConvertAll(v => Image.Painter.GetPoint(v)).ToArray());
            }
        }
    }
}
