/*
 * Explodes one selected entity in the image into simpler ones. Polylines and splines become line
 * and arc segments, block references and tables are replaced by copies of their block's entities
 * mapped into drawing space, and ACIS-based solids become their polyline parts. The public Explode
 * dispatches on entity type to a private overload. Each overload builds the new entities, loads
 * them through the converter, removes the source, records a Create command with the selector
 * storage and appends the results to the current layout. The TransformEntity overloads map each
 * block entity by the insert's ToOcs matrix, scale and angle, starting from fresh copies made by
 * Clone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CADImport;
using CADImport.FaceModule;

namespace CADImport.Professional
{
    public class ExplodeTool : Tool
    {
        public ExplodeTool(CADImage image)
            : base(image, null)
        {
        }


        #region Explode
        /// <summary>
        /// Returns false without changes when there is no container or the entity's layer is
        /// locked. Types with no case, and Dimension, FlatHatch, Ole2Frame, DWGPolyline and Trace,
        /// leave result false; FlatPoly also yields false through its overload.
        /// </summary>
        public bool Explode(CADEntity ent)
        {
            if (this.Container == null || ent.Layer.Locked)
                return false;

            bool result = false;

            switch (ent.EntType)
            {
                case EntityType.FlatPoly:
                    result = Explode(ent as FlatPoly);
                    break;
                case EntityType.Polyline:
                case EntityType.LWPolyline:
                    result = Explode(ent as CADPolyLine);
                    break;
                // The spline is first turned into a polyline that is not in the container.
                // Exploding that polyline adds the segments, but the overload's RemoveEntity call
                // receives the temporary polyline, so the original spline is removed here
                // afterwards.
                case EntityType.Spline:
                    result = Explode(Tool.ConvertSplineToPoly(ent as CADSpline));
                    if (result)
                        this.Container.RemoveEntity(ent);
                    break;
                case EntityType.Insert:
                    result = Explode(ent as CADInsert);
                    break;
                // A table is exploded the same way as a block reference, through the CADInsert
                // overload.
                case EntityType.ACADTable:
                    result = Explode(ent as CADInsert);
                    break;
                case EntityType.MText:
                    result = Explode(ent as CADMText);
                    break;
                case EntityType.MInsert:
                    result = Explode(ent as CADMInsert);
                    break;
                // ACIS-based entities are exploded only when the converter check passes; otherwise
                // result stays false and the entity is left in place.
                case EntityType.Region:
                case EntityType._3DSolid:
                case EntityType.Body:
                case EntityType.Surface:
                    if (CADConverter.IsConnectedToAspose())
                        result = Explode(ent as CADACISEntity);
                    break;
                case EntityType.Dimension:
                    break;
                case EntityType.FlatHatch:
                    break;
                case EntityType.Ole2Frame:
                    break;
                case EntityType.DWGPolyline:
                    break;
                case EntityType.Trace:
                    break;
                default:
                    break;
            }

            // These calls run whether or not anything was exploded, so a failed attempt still
            // drops the selection and markers and recomputes the extents.
            this.Container.ClearSelection();
            this.Container.ClearMarkers();
            this.Container.GetExtents();

            return result;
        }

        /// <summary>
        /// FlatPoly entities are not exploded; this overload reports failure in every case.
        /// </summary>
        private bool Explode(FlatPoly ent)
        {
            return false;
        }

        private void AddVertexToPoly(CADPolyLine ent, DPoint point)
        {
            CADVertex v = new CADVertex();

            v.Point = point;

            ent.AddEntity(v);
        }

        private List<CADLine> CreateListLineOfPolySegments(FlatPoly ent)
        {
            List<CADLine> lineList = new List<CADLine>();
            List<CAD2DPoint> points2D = new List<CAD2DPoint>();

            CADCollection<float> points = ent.Points;
            for (int i = 0; i < points.Count - 1; i += 2)
            {
                points2D.Add(new CAD2DPoint(points[i], points[i + 1]));
            }
            for (int i = 0; i < points2D.Count - 1; i += 2)
            {
                lineList.Add(CreateLineFromPoints(points2D[i], points2D[i + 1]));
            }

            return lineList;
        }

        private CADLine CreateLineFromPoints(CAD2DPoint point1, CAD2DPoint point2)
        {
            CADLine line = new CADLine();
            line.Point = (DPoint)point1;
            line.Point1 = (DPoint)point2;

            return line;
        }

        /// <summary>
        /// Works only on a single selection; with zero or several selected entities nothing happens
        /// and false is returned.
        /// </summary>
        public override bool ActivateTool()
        {
            if (this.Container != null && this.Container.SelectEntitiesCount == 1)
            {
                return Explode(this.Container.SelectedEntities[0]);
            }
            return false;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Builds a fresh object of the entity's runtime type through its parameterless constructor
        /// and copies the entity's data into it with AssignEntity. When that runtime type is not
        /// EType the cast gives null and null is returned. The ACIS explode relies on this to skip
        /// sub-entities that are not polylines.
        /// </summary>
        private EType Clone<EType>(CADEntity ent) where EType : CADEntity
        {
            EType res = Activator.CreateInstance(ent.GetType()) as EType;

            if (res != null)
                res.AssignEntity(ent);

            return res;
        }

        #endregion

        #region TransformEntity

        /// <summary>
        /// Each case maps a block-space entity into drawing space for the insert blockRef and
        /// returns a new entity, leaving the block's own entity unchanged.
        /// </summary>
        private CADEntity TransformEntity(CADEntity ent, CADInsert blockRef)
        {
            switch (ent.EntType)
            {
                case EntityType.Polyline:
                case EntityType.LWPolyline:
                    return TransformEntity(ent as CADPolyLine, blockRef);
               
                case EntityType.Line:
                    return TransformEntity(ent as CADLine, blockRef);
                
                case EntityType.Circle:
                case EntityType.Arc:
                case EntityType.Ellipse:
                    return TransformEntity(ent as CADCircle, blockRef);
               
                case EntityType.Insert:
                    return TransformEntity(ent as CADInsert, blockRef);
               
                case EntityType.ACADTable:
                    return TransformEntity(ent as CADInsert, blockRef);
                
                case EntityType.Text:
                case EntityType.Attdef:
                case EntityType.Attrib:
                    return TransformEntity(ent as CADText, blockRef);
                
                case EntityType.Ole2Frame:
                    return TransformEntity(ent as CADOLE2Frame, blockRef);
                
                // Types without their own overload are cloned. Vertices get their point mapped by
                // the insert's ToOcs matrix, while every other entity is only shifted by the
                // insert point minus the block base point, with no rotation or scale applied.
                default:
                    CADEntity entity = Clone<CADEntity>(ent);

                    if (entity is CADCustomVertex)
                    {
                        CADCustomVertex vertex = entity as CADCustomVertex;

                        vertex.Point = vertex.Point.XMat(blockRef.ToOcs);
                    }
                    else
                    {
                        // Example: an insert at (10, 5, 0) with base point (2, 1, 0) moves the
                        // entity by (8, 4, 0).
                        DPoint pt = blockRef.Point - blockRef.BasePoint;
                        entity.ChangeEntity(pt.X, pt.Y, pt.Z, Container.Converter);
                    }
                    return entity;
            }
        }

        /// <summary>
        /// An OLE frame is not placed directly. Its clone is wrapped in a new block named after the
        /// frame, and the block is loaded and registered in the Blocks section. A new insert that
        /// references this block is returned.
        /// </summary>
        private CADEntity TransformEntity(CADOLE2Frame ent, CADInsert blockRef)
        {
            CADOLE2Frame ole2frame = Clone<CADOLE2Frame>(ent);
            CADBlock block = new CADBlock();
            block.Name = ent.EntName;
            block.AddEntity(ole2frame);
            this.Image.Converter.Loads(block);
            this.Image.Converter.GetSection(ConvSection.Blocks).AddEntity(block);

            CADInsert frameRef = new CADInsert();
            frameRef.ToWcs = ent.ToWcs.XMat(blockRef.ToOcs);
            // The new insert's own scale is multiplied by the outer insert's scale on each axis.
            // The angles are summed modulo 360, so 300 plus 90 gives 30.
            frameRef.Scale.X *= blockRef.Scale.X;
            frameRef.Scale.Y *= blockRef.Scale.Y;
            frameRef.Scale.Z *= blockRef.Scale.Z;
            frameRef.Angle = (frameRef.Angle + blockRef.Angle) % 360;
            frameRef.Block = block;

            frameRef.AddEntity(block);

            return frameRef;
        }

        /// <summary>
        /// The position comes from the text's ToWcs point and the alignment point from its
        /// BasePoint, both mapped by the insert's ToOcs matrix.
        /// </summary>
        private CADEntity TransformEntity(CADText ent, CADInsert blockRef)
        {
            CADText text = Clone<CADText>(ent);
            text.Point = ent.ToWcs.XMat(blockRef.ToOcs);
            text.Point1 = ent.BasePoint.XMat(blockRef.ToOcs);
            if (ent is CADAttdef)
                text.Rotation = blockRef.Angle;
            if (blockRef is CADMText)
                text.Rotation = blockRef.Angle;
            else
                text.Rotation = (ent.Rotation + blockRef.Angle) % 360;
            // Text height follows only the insert's Y scale; a different X scale does not change
            // the text.
            text.Height *= blockRef.Scale.Y;

            return text;
        }

        /// <summary>
        /// A nested block reference stays a single insert in the result. Its ToWcs point is mapped,
        /// its scale factors multiply (2 inside 3 gives 6), and its angle is summed with the outer
        /// one modulo 360.
        /// </summary>
        private CADEntity TransformEntity(CADInsert ent, CADInsert blockRef)
        {
            CADInsert insert = Clone<CADInsert>(ent);
            insert.ToWcs = ent.ToWcs.XMat(blockRef.ToOcs);
            insert.Scale.X *= blockRef.Scale.X;
            insert.Scale.Y *= blockRef.Scale.Y;
            insert.Scale.Z *= blockRef.Scale.Z;
            insert.Angle = (insert.Angle + blockRef.Angle) % 360;

            return insert;
        }

        /// <summary>
        /// The centre is mapped by the insert's matrix. The radius is scaled only when the X and Y
        /// scales are equal, so a non-uniform insert leaves the radius as stored in the block.
        /// </summary>
        private CADCircle TransformEntity(CADCircle ent, CADInsert blockRef)
        {
            CADCircle circle = Clone<CADCircle>(ent);

            circle.Point = ent.Point.XMat(blockRef.ToOcs);
            if (blockRef.Scale.X == blockRef.Scale.Y)
                circle.Radius *= blockRef.Scale.X;


            // Arc angles are recomputed from the mapped start and end points, measured from the
            // new centre, so the insert's rotation carries into StartAngle and EndAngle. For an
            // ellipse, the end point of the major axis is mapped and the new centre subtracted,
            // which gives the axis vector in drawing space.
            CADArc arc = circle as CADArc;
            if (arc != null)
            {
                arc.StartAngle = DPoint.GetAngle(new DPoint(), (ent as CADArc).StartPoint.XMat(blockRef.ToOcs) - circle.Point);
                arc.EndAngle = DPoint.GetAngle(new DPoint(), (ent as CADArc).EndPoint.XMat(blockRef.ToOcs) - circle.Point);

                var ellipse = arc as CADEllipse;
                if (ellipse != null)
                {
                    DPoint majorAxis = ent.Point + ellipse.MajorAxis;
                    majorAxis = majorAxis.XMat(blockRef.ToOcs);
                    ellipse.MajorAxis = majorAxis - ellipse.Point;
                }


            }
            return circle;
        }

        private CADLine TransformEntity(CADLine ent, CADInsert blockRef)
        {
            CADLine line = Clone<CADLine>(ent);

            line.Point = ent.Point.XMat(blockRef.ToOcs);
            line.Point1 = ent.Point1.XMat(blockRef.ToOcs);

            return line;
        }

        /// <summary>
        /// The clone's vertices and linetype pattern are emptied and rebuilt. Each source vertex is
        /// copied with AssignEntity, and its PointBase is mapped by the insert's ToOcs matrix.
        /// </summary>
        private CADPolyLine TransformEntity(CADPolyLine ent, CADInsert blockRef)
        {
            int patternIndex = 0;
            CADPolyLine poly = Clone<CADPolyLine>(ent);
            poly.Vertexes.Clear();
            poly.LinetypePattern.Clear();

            // Equal scale on all three axes with the normal along +Z keeps arcs circular and their
            // bulge values unchanged, so bulges are kept. Any other insert takes the arc-rebuild
            // path below.
            Boolean isUniform = blockRef.Scale.X == blockRef.Scale.Y && blockRef.Scale.X == blockRef.Scale.Z &&
                            blockRef.Normal.X == 0 && blockRef.Normal.Y == 0 && blockRef.Normal.Z == 1;

            for (int i = 0; i < ent.Vertexes.Count; i++)
            {
                CADVertex vertex = new CADVertex();
                vertex.AssignEntity(ent.Vertexes[i]);

                vertex.PointBase = (ent.Vertexes[i] as CADVertex).PointBase.XMat(blockRef.ToOcs);
                poly.Vertexes.Add(vertex);
                patternIndex++;

                // A bulged vertex then loses its bulge, and the arc is rebuilt from the entity's
                // linetype pattern points after this vertex, up to the next vertex. The pattern
                // holds the vertices and arc points in order, so patternIndex is the point after it.
                if (vertex.Bulge != 0 && !isUniform)
                {
                    vertex.Bulge = 0;
                    // The modulo wraps the last vertex to the first, so a bulge on the closing
                    // segment is rebuilt up to vertex 0.
                    DPoint next = ent.Vertexes[(i + 1) % ent.Vertexes.Count].Point;
                    for (int n = patternIndex; n < ent.LinetypePattern.Count && ent.LinetypePattern[n] != next; n++)
                    {
                        CADVertex v = new CADVertex();
                        v.PointBase = ent.LinetypePattern[n].XMat(blockRef.ToOcs);
                        patternIndex++;
                        poly.Vertexes.Add(v);
                    }
                }
            }
            return poly;
        }

        #endregion

        #region Explode
        /// <summary>
        /// Each sub-entity that clones as a polyline is loaded and collected; any other sub-entity
        /// gives null from Clone and is dropped. The solid is then removed, a Create operation is
        /// recorded with the selector storage, and the polylines are appended to the current
        /// layout. The method returns true in every case.
        /// </summary>
        private bool Explode(CADACISEntity ent)
        {
            CADEntityCollection polylines = new CADEntityCollection();

            foreach (CADEntity subEntity in ent.Entities)
            {
                CADEntity polyCopy = Clone<CADPolyLine>(subEntity);

                if (polyCopy != null)
                {
                    polyCopy.Loaded(this.Container.Converter);
                    polylines.Add(polyCopy);
                }

            }

            this.Container.RemoveEntity(ent);
            this.Container.Selector.Storage.AddCommand(polylines, Operation.Create);
            this.Container.CurrentLayout.Entities.AddRange(polylines);

            return true;
        }

        /// <summary>
        /// Every entity of the referenced block is mapped by TransformEntity and loaded through the
        /// converter before it is collected.
        /// </summary>
        private bool Explode(CADInsert ent)
        {
            CADEntityCollection blockEntities = ent.Block.Entities;
            CADEntityCollection ents = new CADEntityCollection();

            foreach (CADEntity blockEntity in blockEntities)
            {
                CADEntity entTransformed = TransformEntity(blockEntity, ent);

                // When no transformed copy is produced the blockEntities's own entity is used, so it then
                // belongs to the blockEntities and to the layout at once.
                if (entTransformed == null)
                {
                    entTransformed = blockEntity;
                }

                this.Container.Converter.Loads(entTransformed);
                ents.Add(entTransformed);
            }

            // The insert is removed before the new entities are recorded and added to the layout.
            // True is returned for any block, including an empty one, where only the removal takes
            // effect.
            this.Container.RemoveEntity(ent);
            this.Container.Selector.Storage.AddCommand(ents, Operation.Create);
            this.Container.CurrentLayout.Entities.AddRange(ents);

            return true;

        }

        /// <summary>
        /// Splits the polyline into one line or arc per pair of neighbouring vertices, so four
        /// vertices give three segments. A fourth segment, from the last vertex back to the first,
        /// is added when Closed is set. An open polyline with fewer than two vertices yields no
        /// segment but is still removed, and true is returned.
        /// </summary>
        private bool Explode(CADPolyLine ent)
        {
            CADEntityCollection segments = new CADEntityCollection();
            for (int i = 0; i < ent.Vertexes.Count - 1; i++)
            {
                CADVertex vertex1 = ent.Vertexes[i] as CADVertex;
                CADVertex vertex2 = ent.Vertexes[i + 1] as CADVertex;

                CADEntity entity = GetPenLine(ent, vertex1, vertex2);

                Container.Converter.Loads(entity);
                segments.Add(entity);
            }

            if (ent.Closed)
            {
                CADEntity entity = GetPenLine(ent, ent.Vertexes[ent.Vertexes.Count - 1] as CADVertex, ent.Vertexes[0] as CADVertex);

                Container.Converter.Loads(entity);
                segments.Add(entity);
            }
            this.Container.Selector.Storage.AddCommand(segments, Operation.Create);
            this.Container.RemoveEntity(ent);

            this.Container.CurrentLayout.Entities.AddRange(segments);
            return true;

        }

        /// <summary>
        /// The first vertex's bulge decides the kind of segment: zero gives a straight line,
        /// anything else gives an arc built from the two vertices. In both cases AssignEntity
        /// copies the polyline's own properties to the new segment.
        /// </summary>
        private CADEntity GetPenLine(CADPolyLine ent, CADVertex vertex1, CADVertex vertex2)
        {
            CADEntity entity;
            if (vertex1.Bulge == 0)
            {
                CADLine line = new CADLine();
                line.AssignEntity(ent);
                line.Point = vertex1.Point;
                line.Point1 = vertex2.Point;
                entity = line;
            }
            else
            {
                CADArc arc = CADArc.CreateArcFromVertexes(vertex1, vertex2);
                // Point is read before AssignEntity and written back after it, so the arc keeps
                // the centre computed from the vertices.
                DPoint centre = arc.Point;
                arc.AssignEntity(ent);
                arc.Point = centre;
                entity = arc;
            }

            return entity;
        }
        #endregion
    }
}
