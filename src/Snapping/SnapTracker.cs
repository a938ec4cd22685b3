/*
 * Finds what the cursor is over and where it should snap. GetSnapObject reads the selector's
 * selection matrix at the cursor and gets an entity, either directly or through a hit Marker.
 * SetRealSnapPoint then picks a drawing point from vertices, midpoints and type-specific geometry.
 * snapMode is reset to None there and read back after the dcv checks. The result is kept in
 * realPoint and screenPoint. isMarkerHit and markerPoint are written by GetSnapObject and read by
 * SetRealSnapPoint, so SetRealSnapPoint depends on a preceding lookup. While disabled,
 * GetSnapObject and DrawSnapTrace return at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CADImport;
using CADImport.FaceModule;
using CADImport.FaceModule.SnapModule;
using App.CadWrappers;

namespace Snapping
{
    /// <summary>
    /// Объект наведение на объект или вершину объекта
    /// </summary>
    internal partial class SnapTracker
    {
        /// <summary>
        /// Габариты фигурки
        /// </summary>
        private Rectangle boundsRect;
        /// <summary>
        /// Индикатор над объектом
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Текущий режим привязки при перемещении, копировании, ...
        /// </summary>
        private SnapMode snapMode;
        /// <summary>
        /// Текущий режим привязки при создании объектов
        /// </summary>
        internal SnapMode lastSnapMode;
        internal CADImport.FaceModule.SnapModule.SnapOptions snapSettings = new CADImport.FaceModule.SnapModule.SnapOptions();
        /// <summary>
        /// Размер фигурки
        /// </summary>
        private int markerSize;
        /// <summary>
        /// Находимся на объекте?
        /// </summary>
        private bool isObject;
        /// <summary>
        /// Set by GetSnapObject when the matrix hit was a Marker, in which case markerPoint holds
        /// that marker's point for SetRealSnapPoint.
        /// </summary>
        private bool isMarkerHit;
        private DPoint markerPoint;

        #region ElementData
 
        /// <summary>
        /// Токущая точка
        /// </summary>
        private Point screenPoint;
        private DPoint realPoint;
        private CADPolylineBase[] snapPolylines;

        #endregion

        #region Object's properties

        public bool IsObject { get { return isObject; } }
        /// <summary>
        /// Values of zero or less are ignored, so the previous size (8 by default) is kept.
        /// </summary>
        public int Size 
        { 
            get 
            { 
                return markerSize; 
            } 
            set 
            {
                if (value > 0)
                    markerSize = value;
            } 
        }
        /// <summary>
        /// Backed by the same field that SetRealSnapPoint resets and the dcv checks change, so
        /// after a lookup it reflects that lookup. Draw passes it on to choose the figure.
        /// </summary>
        public SnapMode SnapMode 
        { 
            get
            {
                return snapMode;
            }
            set 
            { 
                snapMode = value; 
            } 
        }
        public Rectangle BoundsRect
        {
            get
            {
                return boundsRect;
            }
            set
            {
                boundsRect = value;
            }
        }
        public Point ScreenPoint
        {
            get
            {
                return screenPoint;
            }
        }
        public DPoint RealPoint
        {
            get 
            {
                return realPoint;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Tworzy nowy obiekt
        /// </summary>
        public SnapTracker()
        {
            boundsRect = Rectangle.Empty;
            screenPoint = Point.Empty;
            enabled = true;
            snapMode = SnapMode.Object;
            lastSnapMode = SnapMode.None;
            markerSize = 8; 
            snapPolylines = new CADPolylineBase[3];
        }
        #endregion

        #region Methods
        /// <summary>
        /// Włączenie/ wyłączenie wskaźnika
        /// </summary>
        public bool Enable
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public CADEntity GetSnapObject(int x, int y, CADImage img)
        {
            //wyłączony nic nie rób
            if (!enabled)
                return null;
            CADEntity ent = null;
            // The matrix may return a Marker painted by Marker.Paint, an entity, or something
            // else. Anything that is neither leaves ent null.
            object obj = img.Selector.SelectionMatrix.GetMatrix(x, y, true);
            if (obj is CADImport.Professional.Marker)
            {
                ent = (obj as CADImport.Professional.Marker).Entity;
                markerPoint = (obj as CADImport.Professional.Marker).Point;
                isMarkerHit = true;
            }
            else
            {
                ent = obj as CADEntity;
                isMarkerHit = false;
            }

            if (ent != null)
            {
                isObject = true;
                // The snap box spans 2*Precision around the matrix hit point bzo: Precision 3 at
                // (100, 50) gives (97, 47, 6, 6). The default point is bzo unprojected with the
                // last argument false.
                int prec = img.Selector.SelectionMatrix.Precision;
                Point pt = img.Selector.SelectionMatrix.bzo;
                Rectangle rect = new Rectangle(pt.X - prec, pt.Y - prec, 2 * prec, 2 * prec);
                DPoint obp = CADConst.CADUnProject(img.Selector.SelectionMatrix.bzo.X, img.Selector.SelectionMatrix.bzo.Y, img, false);
                realPoint = SetRealSnapPoint(img, ent, obp, pt, rect);
                // If no check matched, snapMode is still None. The result is then replaced by the
                // cursor position unprojected with the last argument true.
                if (snapMode == SnapMode.None)
                {
                    realPoint = CADConst.CADUnProject(x, y, img, true);
                }
                screenPoint = img.CAD2DPainter.GetPoint(realPoint);
                // lastSnapMode takes the mode of this lookup. It becomes None when no entity was
                // hit.
                lastSnapMode = SnapMode;
            }
            else
            {
                // Off any entity, screenPoint keeps the raw cursor position while realPoint comes
                // from the grid-corrected coordinates.
                isObject = false;
                screenPoint = new Point(x, y);
                img.CorrectByGrid(ref x, ref y);
                realPoint = CADConst.CADUnProject(x, y, img, true);
                lastSnapMode = SnapMode.None;
            }
            return ent;
        }
        /// <summary>
        /// Рисует фигурку изменение состояния (цвета)
        /// </summary>
        public void Draw(Rectangle rect, Control control)
        {
            PenXorDrawing.flu(SnapMode, rect, control);
        }

        /// <summary>
        /// Рисует фигурку на новом месте (после перемещения)
        /// </summary>
        /// <param name="x">Новая координата</param>
        /// <param name="y">Новая координата</param>
        /// <param name="control">Контрол ресовашки</param>
        /// <param name="img">Чертёж</param>

        public bool DrawSnapTrace(int x, int y, Control control, CADImage img)
        {
            // When disabled, nothing is erased or drawn.
            if (!enabled)
                return false;
            //сила мысли в атаку - стираем след и перемещаем на новое место
            ClearTrace(control);
            // Erasing must happen before this lookup. The erase pass uses the old boundsRect and
            // SnapMode, and the lookup overwrites SnapMode and screenPoint.
            CADEntity ent = GetSnapObject(x, y, img);
            if (ent != null)
            {
                // The square spans 2*markerSize centred on the snap point: size 8 at (120, 80)
                // gives (112, 72, 16, 16). It is kept in boundsRect for the next ClearTrace.
                boundsRect = new Rectangle(screenPoint.X - markerSize, screenPoint.Y - markerSize, 2 * markerSize, 2 * markerSize);
                Draw(boundsRect, control);
                return true;
            }
            // With no entity, the old figure has already been erased and nothing new is drawn.
            return false;
        }
        #endregion

        #region SnapRegion
        public DPoint GetRealPoint(int x, int y, CADImage img, RectangleF rect)
        {
            // Shifts the pixel to rect's origin before dcv, so x 150 with rect.X 50 passes 100.
            // GetCADCoords then turns dcv's result into drawing coordinates.
            SizeF m_Point = dcv(-rect.X + x, -rect.Y + y, rect);
            return img.GetCADCoords(m_Point.Width, m_Point.Height);
        }

        #region SetRealSnapPoint Region

        /// <summary>
        /// Returns the given point unchanged.
        /// </summary>
        public DPoint SetRealSnapPoint(CADEntity ent, DPoint point, DRect box)
        {
            return point;
        }

        public DPoint SetRealSnapPoint(CADImage img, CADEntity ent, DPoint defPoint, Point point, Rectangle box)
        {
            // snapMode starts at None and defPoint is the fallback. Each check below either
            // returns early or leaves retPoint for the next one.
            snapMode = SnapMode.None;
            DPoint retPoint = defPoint;
            if (isMarkerHit == true)
            {
                dcv(SnapMode.Point);
                if (snapMode != SnapMode.None)
                    return markerPoint;
            }

            DPoint[] poly;
            CADCollection<DPoint> listPoly = new CADCollection<DPoint>();

            // ent.ain fills listPoly for the Point check, and ent.aad is then applied to the same
            // list for the Middle check. The first check that returns true ends the search.
            ent.ain(listPoly);


            if (dcv(img, box, listPoly, ref retPoint, SnapMode.Point))
                return retPoint;

            ent.aad(listPoly);
            if (dcv(img, box, listPoly, ref retPoint, SnapMode.Middle))
                return retPoint;
            // This overload takes only the box and retPoint, and true ends the search here as
            // well.
            if (dcv(img, box, ref retPoint))
                return retPoint;


            #region обработка отдельных объектов
            // dist starts at the largest double for the FlatPoly segment search. sCorr receives
            // the chosen segment, and equal endpoints are treated as no segment found.
            double dist = Double.MaxValue;
            SnapSegment sCorr = new SnapSegment();
            switch (ent.EntType)
            {
                // MText is read through CADInsert's eil, and only when dcv(SnapMode.Insertion)
                // returns true.
                case EntityType.MText:
                    if (dcv(SnapMode.Insertion))
                        retPoint = (ent as CADInsert).eil;
                    break;
                case EntityType.Text:
                case EntityType.Shape:
                    {
                        if (dcv(SnapMode.Insertion))
                        {
                            CADText txt = ent as CADText;
                            // Text with HAlign 0 and gdo 0 snaps to eil. Any other combination
                            // snaps to Point1.
                            if (txt.HAlign == 0 && txt.gdo == 0)
                                retPoint = txt.eil;
                            else
                                retPoint = txt.Point1;
                        }
                        break;
                    }
                case EntityType.Point:
                    if (dcv(SnapMode.Point))
                        retPoint = (ent as CADPoint).eil;
                    break;
                case EntityType.Line:
                    {
                        dcv(SnapMode.Object);
                        CADLine line = ent as CADLine;
                        // The result always comes from the two-point dcv overload with the line's
                        // endpoints, whatever dcv(SnapMode.Object) returned.
                        retPoint = dcv(img, line.Point, line.Point1, point, box);
                        break;
                    }
                case EntityType.Circle:
                case EntityType.Arc:
                case EntityType.Ellipse:
                    {
                        CADCircle circle = ent as CADCircle;
                        // The centre is tested in screen space against box and, if it is inside,
                        // returned directly. Otherwise the circle overload of dcv is tried, and if
                        // that returns false, the overload that also takes point.
                        if (dcv(img.GetPoint(circle.cfy), box, SnapMode.Center))
                            return circle.cfy;
                        if (!dcv(img, circle, box, ref retPoint))
                        {
                            dcv(img, circle, box, ref retPoint, point);
                        }
                        break;
                    }
                case EntityType.Polyline:
                case EntityType.LWPolyline:
                case EntityType.Spline:
                case EntityType.Leader:
                case EntityType.DWGPolyline:
                    dcv(img, (CADPolylineBase)ent, box, ref retPoint, point);
                    break;
                case EntityType.Hatch:
                case EntityType.CurvePolygon:
                    CADCurvePolygon curvePolygon = (CADCurvePolygon)ent;
                    // Only CAD2DArc boundary parts are checked, and the centre of the first arc
                    // that falls inside box is returned.
                    for (int i = 0; i < curvePolygon.BoundaryData.Count; i++)
                    {
                        for (int j = 0; j < curvePolygon.BoundaryData[i].Count; j++)
                        {
                            if (curvePolygon.BoundaryData[i][j] is CAD2DArc)
                            {
                                CAD2DArc arc = curvePolygon.BoundaryData[i][j] as CAD2DArc;
                                DPoint p = new DPoint(arc.CenterPoint);
                                if (dcv(img.GetPoint(p), box, SnapMode.Center))
                                    return p;
                            }
                        }
                    }
                    break;
                case EntityType.Solid:
                case EntityType._3DFace:
                case EntityType.ImageEnt:
                case EntityType.Trace:
                    // ent.aia is applied to listPoly, and the resulting array is searched for a
                    // segment. If sCorr then has distinct endpoints, the result comes from the
                    // same two-point overload that Line uses.
                    ent.aia(listPoly);
                    poly = listPoly.ToArray();
                    dcv(img, poly, point, ref retPoint, box, sCorr);
                    if (sCorr.point1 != sCorr.point2)
                        retPoint = dcv(img, sCorr.point1, sCorr.point2, point, box);
                    break;
                case EntityType.Insert:
                case EntityType.MInsert:
                    dcv(SnapMode.Object);
                    break;
                case EntityType.FlatPoly:
                    // Sums Counts to get the total vertex count, e.g. Counts {3, 2} gives 5.
                    int count = 0;
                    FlatPoly fig = ent as FlatPoly;
                    int countList = fig.Counts.Count;
                    for (int k = 0; k < countList; k++)
                    {
                        count += fig.Counts[k];
                    }
                    // Nothing is searched when the total is 4096 or more.
                    if (count < 4096)
                    {
                        int last = 0;
                        for (int k = 0; k < countList; k++)
                        {
                            count = fig.Counts[k];
                            // A run of Counts[k] vertices gives Counts[k]-1 segments, each built
                            // from four consecutive entries of Points starting at last + oneCount.
                            // last then advances by Counts[k]. With Counts {3, 2}, run 0 checks
                            // oneCount 0 and 1, then last becomes 3.
                            for (int oneCount = 0; oneCount < count - 1; oneCount++)
                            {
                                dcv(img, new DPoint(fig.Points[last + oneCount], fig.Points[last + oneCount + 1], 0), new DPoint(fig.Points[last + oneCount + 2], fig.Points[last + oneCount + 3], 0), point, ref retPoint, box, ref dist, sCorr);
                            }
                            last += count;
                        }
                        if (sCorr.point1 != sCorr.point2)
                            retPoint = dcv(img, sCorr.point1, sCorr.point2, point, box);
                    }
                    break;
            }
            #endregion
            return retPoint;
        }
        #endregion

        /// <summary>
        /// Draws the figure once more at the old boundsRect to remove it, then empties boundsRect.
        /// With an empty rectangle the draw still runs.
        /// </summary>
        public void ClearTrace(Control control)
        {
            Draw(boundsRect, control);
            boundsRect = Rectangle.Empty;
        }

        public void RefreshTrace(Control control)
        {
            // Only empties boundsRect, and only when it is set. No drawing happens here.
            if (boundsRect != Rectangle.Empty)
            {
                Rectangle rect = boundsRect;
                rect.Inflate(5, 5);
                boundsRect = Rectangle.Empty;
            }
        }
        #endregion
    }
}
