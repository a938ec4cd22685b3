/*
 * Joins a line, arc, spline or open polyline with a second touching entity on the same layer into
 * one polyline. ActivateTool keeps the single selected source entity in SecondEnt and subscribes
 * to mouse clicks. Each click with one selected entity calls Join, which turns a line, arc or
 * spline source into a new polyline; JoinEntityWithPolyLine then appends or prepends the second
 * entity at the matching end. IsJoinElementsReady finds which ends meet, and ComputeArcBulge turns
 * an arc into a vertex bulge. After a join the result becomes SecondEnt, and deactivating the tool
 * leaves it selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CADImport;

namespace CADImport.Professional
{
  public  class JoinTool : TwoEntitiesTool
    {
        /// <summary>
        /// The five types accepted as the source entity; ActivateTool rejects any other type.
        /// </summary>
        private static List<EntityType> joinSourceTypes;

        static JoinTool()
        {
            joinSourceTypes = new List<EntityType>(5);
            joinSourceTypes.Add(EntityType.Arc);
            joinSourceTypes.Add(EntityType.Line);
            joinSourceTypes.Add(EntityType.LWPolyline);
            joinSourceTypes.Add(EntityType.Polyline);
            joinSourceTypes.Add(EntityType.Spline);
        }

        public JoinTool(CADImage image, Control ctrl)
            : base(image, ctrl)
        {
        }

        public override bool ActivateTool()
        {
            // Needs exactly one selected entity. The error message box is shown only when
            // ToolsSettings.ShowJoinErrorMessage is set.
            if (Image != null && Image.SelectEntitiesCount == 1)
            {
                CADEntity ent = Image.SelectedEntities[0];

                if (!joinSourceTypes.Contains(ent.EntType))
                {
                    if (ToolsSettings.ShowJoinErrorMessage)
                        MessageBox.Show(ent.EntType.ToString() + " cannot be a source entity for Join", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The source is kept in SecondEnt and the selection is cleared, so the next click
                // picks the entity to join while the source stays highlighted.
                SetHandlerSubscribe(true);
                SecondEnt = Image.SelectedEntities[0];
                Image.ClearSelection();
                Image.ClearMarkers();
                SecondEnt.Selected = true;
                return true;
            }

            return false;
        }

        public override void DeactivateTool()
        {
            // Puts the current source, or the joined result, back into the selection before the
            // base class deactivates the tool.
            if (SecondEnt != null)
            {
                Image.ClearSelection();
                Image.Selector.DoSelectEntity(SecondEnt);
                Image.SelectedEntities.Add(SecondEnt);
                SecondEnt = null;
            }
            base.DeactivateTool();
        }

        protected override void Control_MouseDown(object sender, MouseEventArgs e)
        {
            if (Image.SelectEntitiesCount == 1)
            {
                // Clicking the source again ends the tool, and so does a successful join.
                // Otherwise the selection is cleared and the tool waits for another click.
                if (SecondEnt.Handle == Image.SelectedEntities[0].Handle || Join(SecondEnt, Image.SelectedEntities[0]))
                {
                    DeactivateTool();
                    return;
                }
            }
            Image.ClearSelection();
            Image.ClearMarkers();
        }

        public bool Join(CADEntity ent1, CADEntity ent2)
        {
            // The join is refused when either layer is locked, when both arguments are the same
            // entity, or when they lie on different layers.
            if (ent1.Layer.Locked || ent2.Layer.Locked || ent1.Handle == ent2.Handle || ent1.Layer.Handle != ent2.Layer.Handle)
                return false;

            bool result = false;

            switch (ent1.EntType)
            {
                case EntityType.Polyline:
                case EntityType.LWPolyline:
                    // A polyline source is extended in place and must be open; a closed one ends
                    // the join with false.
                    if (!(ent1 as CADPolyLine).Closed)
                    {
                        if (JoinEntityWithPolyLine(ent1 as CADPolyLine, ent2))
                        {
                            Image.Selector.Storage.AddCommand(ent1, Operation.Change);
                            result = true;
                        }
                    }
                    else
                        return false;
                    break;
                case EntityType.Line:
                case EntityType.Arc:
                case EntityType.Spline:
                    // Line, arc and spline sources are copied into a new polyline first. Only when
                    // the join succeeds is that polyline added to the image and the original
                    // removed, so a failed join leaves the image as it was.
                    CADPolyLine poly = ConvertEntityToPolyLine(ent1 as CADPenLine);
                    if (poly == null)
                        return false;

                    if (JoinEntityWithPolyLine(poly, ent2))
                    {
                        Image.Converter.Entities.Add(poly);
                        Image.Selector.Storage.AddCommand(poly, Operation.Create);

                        Image.RemoveEntity(ent1);
                        ent1 = poly;

                        result = true;
                    }
                    break;
                default:
                    return false;
            }

            // The joined entity is reloaded through the converter and the second entity removed.
            // The result is kept as SecondEnt, so further clicks keep extending it.
            if (result)
            {
                Image.Converter.Loads(ent1);
                Image.RemoveEntity(ent2);
                SecondEnt = ent1;
            }

            return result;
        }

        private bool JoinEntityWithPolyLine(CADPolyLine poly, CADEntity ent)
        {
            if (poly == null)
                return false;

            switch (ent.EntType)
            {
                case EntityType.Line:
                    return JoinLineWithPolyLine(poly, ent as CADLine);
                case EntityType.Arc:
                    return JoinArcWithPolyLine(poly, ent as CADArc);
                case EntityType.Spline:
                    // A spline is converted to a polyline before it is joined.
                    return JoinPolyLineWithPolyLine(poly, Tool.ConvertSplineToPoly(ent as CADSpline));
                case EntityType.Polyline:
                    return JoinPolyLineWithPolyLine(poly, ent as CADPolyLine);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Example: poly A-B-C with polyToJoin C-D-E matches endAtStart. Count is 2, so GetRange(1,
        /// 2) appends D and E, giving A-B-C-D-E. The branches are tried in order, so when several
        /// end pairs match, the first one listed wins. The vertex objects of polyToJoin themselves
        /// are inserted into poly.
        /// </summary>
        private bool JoinPolyLineWithPolyLine(CADPolyLine poly, CADPolyLine polyToJoin)
        {
            if (polyToJoin.Closed)
                return false;

            bool startAtEnd = false, startAtStart = false;
            bool endAtStart = false, endAtEnd = false;

            if (!IsJoinElementsReady(poly, polyToJoin, ref startAtStart, ref startAtEnd, ref endAtStart, ref endAtEnd))
                return false;

            int count = polyToJoin.Vertexes.Count - 1;
            // The shared vertex is skipped so it is not doubled: appending starts at index 1 (the
            // shared vertex takes the skipped one's bulge) and prepending stops one before the last.
            if (endAtStart)
            {
                (poly.Vertexes[poly.Vertexes.Count - 1] as CADVertex).Bulge = (polyToJoin.Vertexes[0] as CADVertex).Bulge;
                poly.Vertexes.AddRange(polyToJoin.Vertexes.GetRange(1, count));
            }
            else if (startAtEnd)
                poly.Vertexes.InsertRange(0, polyToJoin.Vertexes.GetRange(0, count));
            else if (startAtStart)
            {
                ReverseVertices(polyToJoin.Vertexes);
                poly.Vertexes.InsertRange(0, polyToJoin.Vertexes.GetRange(0, count));
            }
            else if (endAtEnd)
            {
                ReverseVertices(polyToJoin.Vertexes);
                (poly.Vertexes[poly.Vertexes.Count - 1] as CADVertex).Bulge = (polyToJoin.Vertexes[0] as CADVertex).Bulge;
                poly.Vertexes.AddRange(polyToJoin.Vertexes.GetRange(1, count));
            }

            // When both ends meet, the polyline closes and its last vertex, which duplicates the
            // first, is dropped.
            if ((startAtStart && endAtEnd) || (startAtEnd && endAtStart))
            {
                poly.Closed = true;
                poly.Vertexes.RemoveAt(poly.Vertexes.Count - 1);
            }

            poly.Loaded(Container.Converter);

            return true;
        }

        private void ReverseVertices(CADEntityCollection vertices)
        {
            // Each bulge moves to the next vertex with its sign flipped before the list is
            // reversed, so every arc stays on its own segment and curves the same way; the first
            // vertex, which becomes the last, keeps none.
            for (int i = vertices.Count - 2; i >= 0; i--)
            {
                CADVertex firstVertex = vertices[i] as CADVertex;
                CADVertex secondVertex = vertices[i + 1] as CADVertex;
                if (firstVertex != null && secondVertex != null)
                {
                    secondVertex.Bulge = -firstVertex.Bulge;
                }
            }
            (vertices[0] as CADVertex).Bulge = 0;
            // Example: bulges 0.5 on v0 and 0.2 on v1 become -0.5 on v1 and -0.2 on v2. After
            // reversing, the order is v2 (-0.2), v1 (-0.5), v0 (0).
            vertices.Reverse();
        }

        /// <summary>
        /// Ellipses are not joined. Reverse is set when the arc is walked from end to start, which
        /// happens when the polyline's start meets the arc's start or its end meets the arc's end.
        /// </summary>
        private bool JoinArcWithPolyLine(CADPolyLine poly, CADArc arc)
        {
            if (arc is CADEllipse)
                return false;
            bool startAtEnd = false, endAtStart = false, startAtStart = false, endAtEnd = false;

            if (!IsJoinElementsReady(poly, arc, ref startAtStart, ref startAtEnd, ref endAtStart, ref endAtEnd))
                return false;

            bool reverse = startAtStart || endAtEnd;
            double bulge = ComputeArcBulge(arc, reverse);

            // If the arc spans both polyline ends, no vertex is added. The polyline closes and its
            // last vertex gets the bulge, so the closing segment becomes the arc.
            if ((startAtStart && endAtEnd) || (startAtEnd && endAtStart))
            {
                poly.Closed = true;
                (poly.Vertexes[poly.Vertexes.Count - 1] as CADVertex).Bulge = bulge;
                return true;
            }

            CADVertex arcEndVertex = new CADVertex();

            // When appending, the arc's far end becomes the new last vertex. The former last
            // vertex carries the bulge of the segment that leads to it.
            if (endAtStart || endAtEnd)
            {
                arcEndVertex.Point = endAtStart ? arc.EndPoint : arc.StartPoint;

                poly.Vertexes.Add(arcEndVertex);
                (poly.Vertexes[poly.Vertexes.Count - 2] as CADVertex).Bulge = bulge;
            }

            // When prepending, the arc's far end is inserted as vertex 0 and holds the bulge of
            // the segment to the old first vertex.
            if (startAtEnd || startAtStart)
            {
                arcEndVertex.Point = startAtEnd ? arc.StartPoint : arc.EndPoint;

                poly.Vertexes.Insert(0, arcEndVertex);
                (poly.Vertexes[0] as CADVertex).Bulge = bulge;
            }

            arcEndVertex.Loaded(Container.Converter);

            return true;
        }

        /// <summary>
        /// The line's far end is added at whichever polyline end it touches. If the line touches
        /// both ends, the polyline is only closed and no vertex is added.
        /// </summary>
        private bool JoinLineWithPolyLine(CADPolyLine poly, CADLine line)
        {
            CADVertex vertex = new CADVertex();
            bool startAtStart = false, startAtEnd = false, endAtStart = false, endAtEnd = false;
            if (!IsJoinElementsReady(poly, line, ref startAtStart, ref startAtEnd, ref endAtStart, ref endAtEnd))
                return false;

            if ((startAtStart && endAtEnd) || (startAtEnd && endAtStart))
            {
                poly.Closed = true;
                return true;
            }
            else if (startAtStart || startAtEnd)
            {
                vertex.Point = startAtStart ? line.Point1 : line.Point;

                poly.Vertexes.Insert(0, vertex);
                return true;
            }
            else if (endAtStart || endAtEnd)
            {
                vertex.Point = endAtStart ? line.Point1 : line.Point;

                poly.Vertexes.Add(vertex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares both polyline ends with both entity ends.
        /// </summary>
        private bool IsJoinElementsReady(CADPolyLine poly, CADPenLine ent, ref bool polyStartAtEntStart, ref bool polyStartAtEntEnd, ref bool polyEndAtEntStart, ref bool polyEndAtEntEnd)
        {
            DPoint entStart, entEnd;
            switch (ent.EntType)
            {
                case EntityType.Arc:
                    entStart = (ent as CADArc).StartPoint;
                    entEnd = (ent as CADArc).EndPoint;
                    break;
                case EntityType.Line:
                    entStart = (ent as CADLine).Point;
                    entEnd = (ent as CADLine).Point1;
                    break;
                case EntityType.Polyline:
                case EntityType.LWPolyline:
                    entStart = ((ent as CADPolyLine).Vertexes[0] as CADVertex).Point;
                    entEnd = ((ent as CADPolyLine).Vertexes[(ent as CADPolyLine).Vertexes.Count - 1] as CADVertex).Point;
                    break;

                default:
                    return false;
            }

            // Once the entity type is known, all four flags are written, and the result is true if
            // any pair of ends meets. Other types return false and leave the flags unchanged.
            polyStartAtEntStart = IsPointsEqual((poly.Vertexes[0] as CADVertex).Point, entStart);
            polyStartAtEntEnd = IsPointsEqual((poly.Vertexes[0] as CADVertex).Point, entEnd);
            polyEndAtEntStart = IsPointsEqual((poly.Vertexes[poly.Vertexes.Count - 1] as CADVertex).Point, entStart);
            polyEndAtEntEnd = IsPointsEqual((poly.Vertexes[poly.Vertexes.Count - 1] as CADVertex).Point, entEnd);

            return (polyStartAtEntEnd || polyStartAtEntStart || polyEndAtEntEnd) || polyEndAtEntStart;
        }

        /// <summary>
        /// A line or arc becomes a two-vertex polyline with the source's properties; an arc's start
        /// vertex carries its bulge, so the segment curves like the arc. Closed splines are
        /// rejected, and open ones are converted by Tool.ConvertSplineToPoly.
        /// </summary>
        private CADPolyLine ConvertEntityToPolyLine(CADPenLine ent)
        {
            if (ent == null)
                return null;

            switch (ent.EntType)
            {
                case EntityType.Line:
                case EntityType.Arc:
                    CADPolyLine polyLine = new CADPolyLine();
                    polyLine.AssignEntity(ent);
                    CADVertex startVertex = new CADVertex();
                    CADVertex endVertex = new CADVertex();

                    if (ent.EntType == EntityType.Line)
                    {
                        startVertex.PointBase = (ent as CADLine).Point;
                        endVertex.PointBase = (ent as CADLine).Point1;
                    }
                    else
                    {
                        startVertex.Point = (ent as CADArc).StartPoint;
                        startVertex.Bulge = ComputeArcBulge(ent as CADArc, false);

                        endVertex.Point = (ent as CADArc).EndPoint;
                    }

                    polyLine.Vertexes.Add(startVertex);
                    polyLine.Vertexes.Add(endVertex);

                    return polyLine;

                case EntityType.Spline:
                    CADSpline spline = ent as CADSpline;
                    if (spline.Closed)
                        return null;
                    return Tool.ConvertSplineToPoly(spline);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Coordinates are rounded to ToolsSettings.Precision decimal places before they are
        /// compared. With precision 3, the points 1.0004 and 0.9996 count as equal, while 1.0004
        /// and 1.0006 do not, because they round to 1.000 and 1.001.
        /// </summary>
        private bool IsPointsEqual(DPoint one, DPoint two)
        {
            int precision = ToolsSettings.Precision;
            DPoint newOne = new DPoint(
                Math.Round(one.X, precision),
                Math.Round(one.Y, precision),
                Math.Round(one.Z, precision));
            DPoint newTwo = new DPoint(
                Math.Round(two.X, precision),
                Math.Round(two.Y, precision),
                Math.Round(two.Z, precision));

            return DPoint.Distance(newOne, newTwo) < 0.000000001;
        }

        /// <summary>
        /// Bulge is the tangent of a quarter of the sweep angle, and height is twice the distance
        /// from the centre to the chord. With H = ±height, sqrt((2r - H) / (2r + H)) equals that
        /// tangent. A quarter arc of radius 1 has chord 1.414 and height 1.414, giving a bulge of
        /// about 0.414; a semicircle gives height 0 and bulge 1.
        /// </summary>
        internal static double ComputeArcBulge(CADArc arc, bool reverse)
        {
            double bulge = 0;
            double dist = DPoint.Distance(arc.StartPoint, arc.EndPoint);
            double height = Math.Sqrt(4 * Math.Pow((arc.Radius), 2) - Math.Pow(dist, 2));

            // If rounding makes the chord slightly longer than the diameter, the root is NaN; the
            // arc is then treated as a semicircle.
            if (Double.IsNaN(height))
                height = 0;
            // The middle polygon point lies on the arc. If it is on the same side of the chord as
            // the centre, the arc is larger than half a circle, and the negative height gives a
            // bulge above 1.
            DPoint middlePoint = arc.PolyPoints[arc.PolyPoints.Count >> 1];

            if (Editing.GeometryHelper.PointsIsOnOneSideOfLine(arc.StartPoint, arc.EndPoint, arc.Point, middlePoint))
                height = -height;

            bulge = Math.Sqrt(1 - (2 * height) / (2 * arc.Radius + height));

            // The value is never negative before this flip, so an unreversed arc is taken as
            // running counter-clockwise from start to end.
            if (reverse)
                bulge = -bulge;
            return bulge;
        }
    }
}
