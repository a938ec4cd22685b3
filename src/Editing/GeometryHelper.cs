using System;
using System.Collections.Generic;

using CADImport;

namespace Editing
{
    /// <summary>
    /// Trims entities against a cutting polyline (loaded, so its LinetypePattern holds the points
    /// that draw it): the piece of the entity that lies between two cuts, or between a cut and
    /// an end, and holds the picked point is removed; the rest stays as entities of the same kind.
    /// </summary>
    internal abstract class GeometryHelper
    {
        private const double Epsilon = 1e-9;

        protected CADImage cadImage;
        private CADPolyLine cuttingPolyline;

        public GeometryHelper(CADImage image, CADPolyLine cuttingPolyline)
        {
            this.cadImage = image;
            this.cuttingPolyline = cuttingPolyline;
        }

        public abstract bool Trim(CADEntity entityToTrim, DPoint mousePoint);

        /// <summary>
        /// True when p1 and p2 lie strictly on the same side of the line through lineStart and
        /// lineEnd.
        /// </summary>
        public static bool PointsIsOnOneSideOfLine(DPoint lineStart, DPoint lineEnd, DPoint p1, DPoint p2)
        {
            DPoint line = lineEnd - lineStart;
            return Cross(line, p1 - lineStart) * Cross(line, p2 - lineStart) > 0;
        }

        /// <summary>
        /// Loads a polyline made outside the drawing, so it has a handle, a layer and its points.
        /// </summary>
        protected void PrepareEntity(CADPolyLine polyline)
        {
            this.cadImage.Converter.Loads(polyline);
        }

        protected void AddEntity(CADEntity entity)
        {
            this.cadImage.Converter.Loads(entity);
            this.cadImage.Converter.Entities.Add(entity);
        }

        protected bool TrimCurve(CADLine line, DPoint mousePoint)
        {
            DPoint start = line.Point;
            DPoint end = line.Point1;
            double from = 0, to = 1;
            if (!FindPiece(LineCuts(start, end), Project(start, end, mousePoint), ref from, ref to))
                return false;

            if (from > 0)
            {
                line.Point1 = PointOn(start, end, from);
                if (to < 1)
                {
                    CADLine rest = new CADLine();
                    rest.AssignEntity(line);
                    rest.Point = PointOn(start, end, to);
                    rest.Point1 = end;
                    AddEntity(rest);
                }
            }
            else
                line.Point = PointOn(start, end, to);
            this.cadImage.Converter.Loads(line);
            return true;
        }

        /// <summary>
        /// Angles are in degrees; a circle needs two cuts and becomes the arc that is left.
        /// </summary>
        protected bool TrimCurve(CADCircle circle, DPoint mousePoint)
        {
            List<double> cuts = CircleCuts(circle.Point, circle.Radius);
            double picked = DPoint.GetAngle(circle.Point, mousePoint);
            double from, to;
            CADArc arc = circle as CADArc;
            if (arc == null)
            {
                if (!CyclicPiece(cuts, 360, picked, out from, out to))
                    return false;
                CADArc rest = new CADArc();
                rest.AssignEntity(circle);
                rest.StartAngle = Normalize(from, 360);
                rest.EndAngle = Normalize(to, 360);
                this.cadImage.RemoveEntity(circle);
                AddEntity(rest);
                return true;
            }

            double startAngle = arc.StartAngle;
            double endAngle = arc.EndAngle;
            double sweep = Normalize(endAngle - startAngle, 360);
            if (sweep == 0)
                sweep = 360;
            List<double> offsets = cuts.ConvertAll(angle => Normalize(angle - startAngle, 360));
            from = 0;
            to = sweep;
            if (!FindPiece(offsets, Normalize(picked - startAngle, 360), ref from, ref to))
                return false;

            if (from > 0)
            {
                arc.EndAngle = Normalize(startAngle + from, 360);
                if (to < sweep)
                {
                    CADArc rest = new CADArc();
                    rest.AssignEntity(arc);
                    rest.StartAngle = Normalize(startAngle + to, 360);
                    rest.EndAngle = endAngle;
                    AddEntity(rest);
                }
            }
            else
                arc.StartAngle = Normalize(startAngle + to, 360);
            this.cadImage.Converter.Loads(arc);
            return true;
        }

        /// <summary>
        /// A place on the polyline is the segment index plus the fraction of that segment (of its
        /// included angle for a bulged segment); pieces keep their bulges.
        /// </summary>
        protected bool TrimPolyline(CADPolyLine polyline, DPoint mousePoint)
        {
            int count = polyline.Vertexes.Count;
            int segments = polyline.Closed ? count : count - 1;
            if (segments < 1)
                return false;

            List<double> cuts = new List<double>();
            double picked = 0, distance = double.MaxValue;
            for (int i = 0; i < segments; i++)
            {
                CADVertex v1 = polyline.Vertexes[i] as CADVertex;
                CADVertex v2 = polyline.Vertexes[(i + 1) % count] as CADVertex;
                double t;
                if (v1.Bulge == 0)
                {
                    foreach (double s in LineCuts(v1.Point, v2.Point))
                        cuts.Add(i + s);
                    t = Project(v1.Point, v2.Point, mousePoint);
                }
                else
                {
                    CADArc arc = CADArc.CreateArcFromVertexes(v1, v2);
                    foreach (double angle in CircleCuts(arc.Point, arc.Radius))
                    {
                        double s = ArcParameter(arc.Point, v1, angle);
                        if (s <= 1 + Epsilon)
                            cuts.Add(i + s);
                    }
                    t = Math.Min(ArcParameter(arc.Point, v1, DPoint.GetAngle(arc.Point, mousePoint)), 1);
                }
                double d = DPoint.Distance(SegmentPoint(v1, v2, t), mousePoint);
                if (d < distance)
                {
                    distance = d;
                    picked = i + t;
                }
            }

            if (polyline.Closed)
            {
                double from, to;
                if (!CyclicPiece(cuts, segments, picked, out from, out to))
                    return false;
                List<CADEntity> rest = Piece(polyline, from, to);
                polyline.Vertexes.Clear();
                polyline.Vertexes.AddRange(rest);
                polyline.Closed = false;
            }
            else
            {
                double from = 0, to = segments;
                if (!FindPiece(cuts, picked, ref from, ref to))
                    return false;
                List<CADEntity> first = from > 0 ? Piece(polyline, 0, from) : null;
                List<CADEntity> second = to < segments ? Piece(polyline, to, segments) : null;
                if (first != null && second != null)
                {
                    CADPolyLine rest = new CADPolyLine();
                    rest.AssignEntity(polyline);
                    rest.Vertexes.Clear();
                    rest.Vertexes.AddRange(second);
                    AddEntity(rest);
                }
                polyline.Vertexes.Clear();
                polyline.Vertexes.AddRange(first ?? second);
            }
            this.cadImage.Converter.Loads(polyline);
            return true;
        }

        /// <summary>
        /// Narrows [from, to] to the cuts next to the picked place; false when no cut lies inside.
        /// </summary>
        private static bool FindPiece(List<double> cuts, double picked, ref double from, ref double to)
        {
            double start = from, end = to;
            foreach (double cut in cuts)
            {
                if (cut <= start + Epsilon || cut >= end - Epsilon)
                    continue;
                if (cut <= picked && cut > from)
                    from = cut;
                else if (cut > picked && cut < to)
                    to = cut;
            }
            return from != start || to != end;
        }

        /// <summary>
        /// On a closed curve of the given period: what is left runs from the first cut after the
        /// picked place round to the last cut before it; false with fewer than two cuts.
        /// </summary>
        private static bool CyclicPiece(List<double> cuts, double period, double picked, out double from, out double to)
        {
            double after = period, before = 0;
            foreach (double cut in cuts)
            {
                double offset = Normalize(cut - picked, period);
                after = Math.Min(after, offset);
                before = Math.Max(before, offset);
            }
            from = picked + after;
            to = picked + before;
            return before - after > Epsilon;
        }

        /// <summary>
        /// The vertices of the polyline between two places (to may pass the end of a closed
        /// polyline); partial bulged segments get the bulge of their part of the arc.
        /// </summary>
        private static List<CADEntity> Piece(CADPolyLine polyline, double from, double to)
        {
            List<CADEntity> result = new List<CADEntity>();
            double place = from;
            while (place < to - Epsilon)
            {
                int i = (int)Math.Floor(place + Epsilon);
                double next = Math.Min(i + 1, to);
                result.Add(NewVertex(polyline, i, place - i, next - i));
                place = next;
            }
            int last = (int)Math.Ceiling(to - Epsilon) - 1;
            result.Add(NewVertex(polyline, last, to - last, to - last));
            return result;
        }

        private static CADVertex NewVertex(CADPolyLine polyline, int segment, double t1, double t2)
        {
            int count = polyline.Vertexes.Count;
            CADVertex v1 = polyline.Vertexes[segment % count] as CADVertex;
            CADVertex v2 = polyline.Vertexes[(segment + 1) % count] as CADVertex;
            CADVertex vertex = new CADVertex();
            vertex.AssignEntity(v1);
            vertex.Point = SegmentPoint(v1, v2, t1);
            vertex.Bulge = Math.Tan((t2 - t1) * Math.Atan(v1.Bulge));
            return vertex;
        }

        private static DPoint SegmentPoint(CADVertex v1, CADVertex v2, double t)
        {
            if (v1.Bulge == 0)
                return PointOn(v1.Point, v2.Point, t);
            CADArc arc = CADArc.CreateArcFromVertexes(v1, v2);
            double angle = (DPoint.GetAngle(arc.Point, v1.Point) + t * SweepOf(v1)) * Math.PI / 180;
            return arc.Point + new DPoint(arc.Radius * Math.Cos(angle), arc.Radius * Math.Sin(angle), 0);
        }

        /// <summary>
        /// The signed included angle of a bulged segment, in degrees.
        /// </summary>
        private static double SweepOf(CADVertex v1)
        {
            return 4 * Math.Atan(v1.Bulge) * 180 / Math.PI;
        }

        /// <summary>
        /// The fraction of a bulged segment's arc at the given angle (above 1 outside the arc).
        /// </summary>
        private static double ArcParameter(DPoint centre, CADVertex v1, double angle)
        {
            double sweep = SweepOf(v1);
            double start = DPoint.GetAngle(centre, v1.Point);
            double offset = sweep > 0 ? Normalize(angle - start, 360) : Normalize(start - angle, 360);
            return offset / Math.Abs(sweep);
        }

        /// <summary>
        /// Where the segment from p to q meets the cutting polyline, as fractions of the segment.
        /// </summary>
        private List<double> LineCuts(DPoint p, DPoint q)
        {
            List<double> result = new List<double>();
            CADCollection<DPoint> points = this.cuttingPolyline.LinetypePattern;
            DPoint r = q - p;
            for (int j = 0; j < points.Count - 1; j++)
            {
                DPoint e = points[j + 1] - points[j];
                DPoint w = points[j] - p;
                double denominator = Cross(r, e);
                if (Math.Abs(denominator) < Epsilon)
                    continue;
                double s = Cross(w, e) / denominator;
                double u = Cross(w, r) / denominator;
                if (s >= -Epsilon && s <= 1 + Epsilon && u >= -Epsilon && u <= 1 + Epsilon)
                    result.Add(s);
            }
            return result;
        }

        /// <summary>
        /// The angles, in degrees, at which the circle meets the cutting polyline.
        /// </summary>
        private List<double> CircleCuts(DPoint centre, double radius)
        {
            List<double> result = new List<double>();
            CADCollection<DPoint> points = this.cuttingPolyline.LinetypePattern;
            for (int j = 0; j < points.Count - 1; j++)
            {
                DPoint d = points[j + 1] - points[j];
                DPoint f = points[j] - centre;
                double a = d.X * d.X + d.Y * d.Y;
                double b = 2 * (f.X * d.X + f.Y * d.Y);
                double c = f.X * f.X + f.Y * f.Y - radius * radius;
                double discriminant = b * b - 4 * a * c;
                if (a == 0 || discriminant < 0)
                    continue;
                foreach (double s in new double[] { (-b - Math.Sqrt(discriminant)) / (2 * a), (-b + Math.Sqrt(discriminant)) / (2 * a) })
                {
                    if (s >= -Epsilon && s <= 1 + Epsilon)
                        result.Add(DPoint.GetAngle(centre, points[j] + new DPoint(s * d.X, s * d.Y, 0)));
                }
            }
            return result;
        }

        /// <summary>
        /// The fraction, 0 to 1, of the segment from p to q nearest to m.
        /// </summary>
        private static double Project(DPoint p, DPoint q, DPoint m)
        {
            DPoint r = q - p;
            double length = r.X * r.X + r.Y * r.Y;
            if (length == 0)
                return 0;
            double t = ((m.X - p.X) * r.X + (m.Y - p.Y) * r.Y) / length;
            return Math.Max(0, Math.Min(1, t));
        }

        private static DPoint PointOn(DPoint p, DPoint q, double t)
        {
            return new DPoint(p.X + t * (q.X - p.X), p.Y + t * (q.Y - p.Y), p.Z + t * (q.Z - p.Z));
        }

        private static double Cross(DPoint a, DPoint b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        private static double Normalize(double value, double period)
        {
            double result = value % period;
            return result < 0 ? result + period : result;
        }
    }
}
