/*
 * Draws the given segments onto the Graphics one by one, in list order, through DrawSegment.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Editing {
    internal partial class PolyRuler {
        protected void DrawSegments(List<Segment> segments, Graphics g) {
            foreach (Segment segment in segments) {
                DrawSegment(g, segment);
            }
        }
    }
}
