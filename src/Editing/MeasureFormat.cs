using System;
using CADImport;
using CADImport.Professional;

namespace Editing {
    /// <summary>
    /// Rounds the rulers' measures to their precision and writes the text of a measured segment.
    /// </summary>
    internal static class MeasureFormat {
        /// <summary>
        /// The value rounded to the precision's decimals (at most), halves away from zero.
        /// </summary>
        public static decimal Round(double value, Precision precision) {
            return decimal.Round((decimal)value, Decimals(precision), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// "Segment N: (x1; y1) - (x2; y2)| Distance = d| Angle = a", the coordinates rounded to the
        /// precision.
        /// </summary>
        public static string FormatSegment(int index, DPoint p1, DPoint p2, decimal distance, decimal angle, Precision precision) {
            return "Segment " + index + ": (" + Round(p1.X, precision) + "; " + Round(p1.Y, precision) + ") - (" +
                Round(p2.X, precision) + "; " + Round(p2.Y, precision) + ")| Distance = " + distance + "| Angle = " + angle;
        }

        /// <summary>
        /// The decimals a precision names, those after the '_' of its name: precision0_00 keeps two.
        /// </summary>
        private static int Decimals(Precision precision) {
            string name = precision.ToString();
            int point = name.IndexOf('_');
            return point < 0 ? 0 : name.Length - point - 1;
        }
    }
}
