using System.Drawing;
using CADImport.Professional;

namespace Editing {
    internal partial class AreaRuler {
        internal partial class AreaPolygon {
            /// <summary>
            /// Draws the closed outline in the settings' colour and pen width, and its text in the
            /// settings' font at the first point; a figure of one point is not drawn.
            /// </summary>
            internal void Draw(Graphics g, RulerSettings settings) {
                Point[] screen = points.ConvertAll(p => cadPresenter.GetPoint(p)).ToArray();
                if (screen.Length < 2) {
                    return;
                }
                using (Pen pen = new Pen(settings.Color, settings.PenWidth)) {
                    g.DrawPolygon(pen, screen);
                }
                if (settings.Font != null) {
                    using (Brush brush = new SolidBrush(settings.Color)) {
                        g.DrawString(measureText, settings.Font, brush, screen[0]);
                    }
                }
            }
        }
    }
}
