using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CADImport;
using CADImport.Professional;

namespace Editing {
    /// <summary>
    /// Инструмент линейка. Позволяет отображать линейные размеры на графическом контроле
    /// </summary>
    internal partial class LineRuler : CADImport.Professional.Tool, CADImport.Professional.IRulerMeasure {
        /// <summary>
        /// Set when the second click closes a segment. While set, mouse moves stop updating the end
        /// point and the next press starts over.
        /// </summary>
        protected bool SegmentCompleted;
        protected List<System.Drawing.Point> ScreenPoints;
        protected int ClickCount;
        protected List<Segment> Segments;
        protected Segment CurrentSegment;
        protected List<CADImport.DPoint> Points;
        protected List<string> SegmentMeasures;
        /// <summary>
        /// Each entry is a separate copy of SegmentMeasures taken when a measurement ends, so later
        /// clears leave earlier entries unchanged.
        /// </summary>
        protected List<List<string>> MeasureHistory;
        protected bool IsMouseDown;
        protected bool IsDrawingPending;
        protected bool ShowAllSegments;

        #region Public Properties

        /// <summary>
        /// Настройки линейки
        /// </summary>
        public CADImport.Professional.RulerSettings Settings { get; set; }

        /// <summary>
        /// Длина сегмента в абсолютных единицах без преобразования в реальную длину
        /// </summary>
        public double OriginalDistance { get; private set; }

        /// <summary>
        /// Длина сегмента в реальной длине
        /// </summary>
        internal decimal Distance { get; set; }

        /// <summary>
        /// Закончен ли сегмент (нарисован ли он до конца)
        /// </summary>
        public bool IsSegmentFinished { get { return SegmentCompleted; } }

        /// <summary>
        /// Активна ли линейка
        /// </summary>
        public bool IsActivated { get; set; }

        /// <summary>
        /// Длина по x
        /// </summary>
        public decimal DeltaX { get; private set; }

        /// <summary>
        /// Текущий x
        /// </summary>
        public decimal CurrentX { get; private set; }

        /// <summary>
        /// Текущий y
        /// </summary>
        public decimal CurrentY { get; private set; }

        /// <summary>
        /// Длина по y
        /// </summary>
        public decimal DeltaY { get; private set; }

        /// <summary>
        /// Угол сегмента
        /// </summary>
        public decimal Angle { get; private set; }

        /// <summary>
        /// Завершена ли измерительная операция
        /// </summary>
        public bool IsFinished { get { return SegmentCompleted; } }

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor runs before the null check below.
        /// </summary>
        public LineRuler(CADImport.CADImage image, Control drawingControl) : base(image, drawingControl) {
            if (image == null || drawingControl == null) {
                throw new ArgumentNullException();
            }
            // Runs before the lists are created. Any settings assigned before this are replaced.
            SetDefaultSettings();
            Segments = new List<Segment>();
            Points = new List<CADImport.DPoint>(2);
            ScreenPoints = new List<System.Drawing.Point>();
            SegmentMeasures = new List<string>();
            MeasureHistory = new List<List<string>>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Задает настройки линейки по умолчанию
        /// </summary>
        public void SetDefaultSettings() {
            Settings = new CADImport.Professional.RulerSettings() {
                Color = System.Drawing.Color.Red,
                Font = new System.Drawing.Font("SimSun", 10),
                IsViewSegmentValue = true,
                IsViewStateBox = true,
                IsVisibleDrawingLine = true,
                PenWidth = 0.1f,
                Precision = CADImport.Professional.Precision.precision0_00
            };
        }

        #endregion

        #region override methods

        /// <summary>
        /// Every handler added in one branch must be removed in the other, or it keeps firing after
        /// deactivation. Events accept duplicates, so subscribing twice runs each handler twice.
        /// </summary>
        protected override void SetHandlerSubscribe(bool subscribe) {
            base.SetHandlerSubscribe(subscribe);
            if (subscribe) {
                drawingControl.MouseMove += Control_MouseMove;
                drawingControl.KeyDown += Ctrl_KeyDown;
                drawingControl.MouseUp += Ctrl_MouseUp;
                drawingControl.Paint += Ctrl_Paint;
                drawingControl.MouseWheel += Control_MouseWheel;
            } else {
                drawingControl.MouseMove -= Control_MouseMove;
                drawingControl.Paint -= Ctrl_Paint;
                drawingControl.KeyDown -= Ctrl_KeyDown;
                drawingControl.MouseUp -= Ctrl_MouseUp;
                drawingControl.MouseWheel -= Control_MouseWheel;
            }
        }

        /// <summary>
        /// Обработчик события на отжатие кнопки мыши
        /// </summary>
        protected virtual void Ctrl_MouseUp(object sender, MouseEventArgs e) {
            // Clears highlights left by the press so they are not painted along with the ruler.
            IsMouseDown = false;
            Image.ClearSelection();
            Image.ClearMarkers();
            Image.ClearSnapTrace();
            drawingControl.Invalidate();
        }

        /// <summary>
        /// Обработчик события на нажатие кнопки клавиатуры
        /// </summary>
        protected virtual void Ctrl_KeyDown(object sender, KeyEventArgs e) {
            // Escape drops all segments and the measure history, not just the segment in progress.
            if (e.KeyCode == Keys.Escape) {
                ClearAll();
            }
        }

        /// <summary>
        /// Активация инструмента
        /// </summary>
        public override bool ActivateTool() {
            // Without an image nothing is subscribed and the tool stays inactive.
            if (Image == null) {
                return false;
            }
            IsActivated = true;
            Image.ClearSelection();
            Image.ClearMarkers();

            if (drawingControl != null) {
                SetHandlerSubscribe(true);
            }

            return true;
        }

        /// <summary>
        /// Деактивация инструмента
        /// </summary>
        public override void DeactivateTool() {
            IsActivated = false;
            ClearAll();
            if (drawingControl != null) {
                SetHandlerSubscribe(false);
            }
            base.DeactivateTool();
        }

        /// <summary>
        /// Обработка события зажатия кнопки мыши
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">вспомогательные данные события</param>
        protected override void Control_MouseDown(object sender, MouseEventArgs e) {
            // The right button is ignored entirely, so it does not discard a finished segment.
            if (e.Button == MouseButtons.Right) {
                return;
            }
            // Any other button, the middle one included, discards a finished segment's points
            // before going on. Drawn segments and history are kept.
            if (IsSegmentFinished) {
                ClearRuler();
            }
            if (e.Button == MouseButtons.Left) {
                SegmentCompleted = false;
                IsMouseDown = true;
                // The first click fixes the start point. The second click closes the segment at
                // the end point that mouse moves have set; without a move it is dropped.
                if (ClickCount == 0) {
                    StartMeasure();
                    SetPoint(0, e.X, e.Y);
                } else {
                    if (Points.Count < 2) {
                        return;
                    }
                    SegmentCompleted = true;
                    // Distance and Angle here are the values computed while moving to this end
                    // point.
                    CurrentSegment = new Segment(Points[0], Points[1], "Distance = " + Distance.ToString(), Image.Painter);
                    Segments.Add(CurrentSegment);
                    SegmentMeasures.Add(MeasureFormat.FormatSegment(Segments.Count, Points[0], Points[1], Distance, Angle, Settings.Precision));
                    // A copy, so that ClearRuler on the next segment leaves this history entry
                    // intact.
                    MeasureHistory.Add(new List<string>(SegmentMeasures));
                }
                ClickCount++;
            }
        }

        /// <summary>
        /// Обработка события на движение мышью
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">вспомогательные данные события</param>
        protected virtual void Control_MouseMove(object sender, MouseEventArgs e) {
            if (IsActivated && ClickCount > 0 && !SegmentCompleted) {
                // While the left button is held after a press, moves are ignored, so the end point
                // follows hovering, not dragging.
                if (IsMouseDown && e.Button == MouseButtons.Left) {
                    return;
                }
                DPoint p = ToWorldPoint(e.Location);
                // Cursor position in drawing units, rounded to the chosen precision.
                CurrentX = MeasureFormat.Round(p.X, Settings.Precision);
                CurrentY = MeasureFormat.Round(p.Y, Settings.Precision);
                PrepareMove();
                UpdateEndPoint(e.X, e.Y);
            }
        }

        /// <summary>
        /// Очищает данные линейки
        /// </summary>
        protected virtual void ClearRuler() {
            // Resets only the measurement in progress. Segments, CurrentSegment and MeasureHistory
            // survive, so earlier segments stay drawn. OriginalDistance is not reset.
            Points.Clear();
            ScreenPoints.Clear();
            ClickCount = 0;
            ShowAllSegments = false;
            SegmentMeasures.Clear();
            Distance = Angle = DeltaX = DeltaY = CurrentX = CurrentY = 0;
        }

        /// <summary>
        /// Обработчик события визуализации линейки
        /// </summary>
        protected virtual void Ctrl_Paint(object sender, PaintEventArgs e) {
            if (Segments.Count > 0 && Settings.IsVisibleDrawingLine) {
                // Otherwise only the latest segment is drawn.
                if (ShowAllSegments) {
                    foreach (var seg in Segments) {
                        DrawSegment(e.Graphics, seg);
                    }
                } else {
                    if (CurrentSegment != null) {
                        DrawSegment(e.Graphics, CurrentSegment);
                    }
                }

            }
        }

        /// <summary>
        /// Возвращает длину сегмента в абсолютных единицах измерения
        /// </summary>
        public double GetOriginDistance() {
            return OriginalDistance;
        }

        /// <summary>
        /// Возвращает длину сегмента в реальной длине
        /// </summary>
        public decimal GetDistance() {
            return Distance;
        }

        /// <summary>
        /// Возвращает угол текущего сегмента
        /// </summary>
        public decimal GetAngle() {
            return Angle;
        }

        /// <summary>
        /// Длина по x
        /// </summary>
        public decimal GetDeltaX() {
            return DeltaX;
        }

        /// <summary>
        /// Длина по у
        /// </summary>
        public decimal GetDeltaY() {
            return DeltaY;
        }

        /// <summary>
        /// Текущий x
        /// </summary>
        public decimal GetCurrentX() {
            return CurrentX;
        }

        /// <summary>
        /// Текущий y
        /// </summary>
        public decimal GetCurrentY() {
            return CurrentY;
        }

        /// <summary>
        /// выдает список замеров для текущего сегмента
        /// </summary>
        public List<string> GetCurrentRulerMeasures() {
            return SegmentMeasures;
        }

        public List<List<string>> GetAllMeasures() {
            return MeasureHistory;
        }

        /// <summary>
        /// возвращает настройки в линейки
        /// </summary>
        public RulerSettings GetSettings() {
            return Settings;
        }

        /// <summary>
        /// возвращает строку с замерами для текущего сегмента
        /// </summary>
        public string GetCurrentSegmentMeasures() {
            // Empty string when nothing has been measured since the last reset, otherwise the
            // newest entry.
            return SegmentMeasures.Count <= 0 ? string.Empty : SegmentMeasures[SegmentMeasures.Count - 1];
        }

        public void DrawAllSegments() {
            // Stays on until ClearRuler or ClearAll resets it.
            ShowAllSegments = true;
            drawingControl.Invalidate();
        }

        public List<DPoint[]> GetAllSegmentsPoints() {
            var segmentPoints = new List<DPoint[]>(Segments.Count);
            foreach (Segment seg in Segments) {
                // Each call builds new arrays, so replacing their elements does not change the
                // stored segments.
                segmentPoints.Add(new[] { seg.Endpoints[0], seg.Endpoints[1] });
            }
            return segmentPoints;
        }

        public virtual void ClearAll() {
            ClearRuler();
            Segments.Clear();
            MeasureHistory.Clear();
            ShowAllSegments = false;
            drawingControl.Invalidate();
        }

        #endregion

        /// <summary>
        /// Сегмент линейки
        /// </summary>
        internal protected class Segment {
            internal System.Drawing.Point[] Bounds;
            internal System.Collections.Generic.List<CADImport.DPoint> Endpoints = new List<CADImport.DPoint>();
            private string measureText;
            private CADImport.CADPresenter cadPresenter;

            internal Segment(CADImport.DPoint p1, CADImport.DPoint p2, string text, CADPresenter presenter) {
                Endpoints = new List<CADImport.DPoint>() { p1, p2 };
                cadPresenter = presenter;
                measureText = text;
            }
        }
    }

    /// <summary>
    /// Инструмент полилиния. Позволяет вычислять периметр полилинии
    /// </summary>
    internal partial class PolyRuler : LineRuler, CADImport.Professional.IPolyRulerMeasure, CADImport.Professional.IRulerMeasure {
        protected bool IsPolylineClosed;

        /// <summary>
        /// завершено ли измерение (вычеслен ли периметр)
        /// </summary>
        public new bool IsFinished { get { return IsPolylineClosed; } }

        /// <summary>
        /// Периметр полилинии
        /// </summary>
        public decimal Perimeter { get; set; }

        public PolyRuler(CADImport.CADImage cadImage, Control drawingControl) : base(cadImage, drawingControl) {
        }

        /// <summary>
        /// Возвращает периметр полилинии
        /// </summary>
        public decimal GetPerimeter() {
            return Perimeter;
        }

        public override void ClearAll() {
            ClearRuler();
            // base.ClearAll calls ClearRuler again through the virtual call, so the reset runs
            // twice.
            base.ClearAll();
        }

        #region service methods

        protected override void ClearRuler() {
            base.ClearRuler();
            Perimeter = 0;
        }

        /// <summary>
        /// Обработка события зажатия кнопки мыши
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">вспомогательные данные события</param>
        protected override void Control_MouseDown(object sender, MouseEventArgs e) {
            // Unlike the line ruler, any button, the right one included, reopens a closed polyline
            // and clears its points.
            if (IsPolylineClosed) {
                IsPolylineClosed = false;
                ClearRuler();
            }
            if (e.Button == MouseButtons.Left) {
                SegmentCompleted = false;
                IsMouseDown = true;
                if (ClickCount == 0) {
                    StartMeasure();
                    SetPoint(0, e.X, e.Y);
                } else {
                    // Points[1] exists only after a mouse move has set an end point. Without it, or
                    // at the start point, the click is dropped and ClickCount is not advanced.
                    if (Points.Count > 1 && Points[0] != Points[1]) {
                        SegmentCompleted = true;
                        CurrentSegment = new Segment(Points[0], Points[1], "Distance = " + Distance.ToString(), Image.Painter);
                        Segments.Add(CurrentSegment);
                        SegmentMeasures.Add(MeasureFormat.FormatSegment(Segments.Count, Points[0], Points[1], Distance, Angle, Settings.Precision));
                    } else {
                        return; //запрещаем замер "сегмента" длины 0
                    }
                }
                ClickCount++;
                // Each completed segment adds its length once. For example, segments of 3 and 4
                // give a Perimeter of 7. Distance is zeroed so that a press without movement adds
                // nothing.
                if (Distance != 0) {
                    Perimeter += Distance;
                }
                Distance = 0;
            }
            // Closing needs a segment completed since the last close and at least two segments in
            // the list.
            if (e.Button == MouseButtons.Middle && CurrentSegment != null && Points.Count > 0 && Segments.Count > 1) {
                IsPolylineClosed = true;
                AddLastSegment();
            }
        }

        protected virtual void AddLastSegment() {
            DPoint p1 = CurrentSegment.Endpoints[0];
            DPoint p2 = CurrentSegment.Endpoints[1];
            if (Segments.Count > 1) {
                // The caller requires two or more segments, so the last segment is replaced by one
                // with the same endpoints carrying the perimeter label.
                Segments.RemoveAt(Segments.Count - 1);
            }

            Segments.Add(new Segment(p1, p2, "Perimeter = " + Perimeter.ToString(), Image.Painter));
            // A ClickCount of zero stops mouse moves from tracking. A null CurrentSegment keeps a
            // second middle press from closing again.
            ClickCount = 0;
            CurrentSegment = null;
            ShowAllSegments = false;
            SegmentMeasures[SegmentMeasures.Count - 1] += "| Perimeter = " + Perimeter.ToString();
            // Unlike the line ruler, history gets one entry per polyline, added here on close.
            MeasureHistory.Add(new List<string>(SegmentMeasures));
        }

        /// <summary>
        /// Обработчик события на отжатие кнопки мыши
        /// </summary>
        protected override void Ctrl_MouseUp(object sender, MouseEventArgs e) {
            IsMouseDown = false;
            // The finished segment's end becomes the next start. ClickCount drops back so it stays
            // at one click and moves keep tracking. Unlike the base handler, selection and markers
            // are not cleared.
            if (SegmentCompleted) {
                Points[0] = Points[1];
                ClickCount--;
                SegmentCompleted = false;
            }
            drawingControl.Invalidate();
        }

        protected override void Control_MouseMove(object sender, MouseEventArgs e) {
            // A closed polyline keeps its last end point until the next press.
            if (IsPolylineClosed) {
                return;
            }
            base.Control_MouseMove(sender, e);
        }

        /// <summary>
        /// Обработчик события визуализации линейки
        /// </summary>
        protected override void Ctrl_Paint(object sender, PaintEventArgs e) {

            // Draws every segment, regardless of IsVisibleDrawingLine and ShowAllSegments.
            if (Segments.Count > 0) {
                DrawSegments(Segments, e.Graphics);
            }
        }
        #endregion
    }

    /// <summary>
    /// Инструмент область. Позволяет вычислить площадь многоугольника
    /// </summary>
    internal partial class AreaRuler : PolyRuler, CADImport.Professional.IAreaRulerMeasure, CADImport.Professional.IPolyRulerMeasure, CADImport.Professional.IRulerMeasure {

        /// <summary>
        /// завершено ли измерение (вычеслена ли площадь)
        /// </summary>
        public new bool IsFinished { get { return IsPolylineClosed && vertices.Count > 2 && polygons.Count != 0; } }

        private decimal cachedArea;
        private List<CADImport.DPoint> vertices;
        /// <summary>
        /// Площадь многоугольника
        /// </summary>
        public decimal Area { get { return CalculateArea(); } }

        /// <summary>
        /// Выдает площадь многоугольника
        /// </summary>
        public decimal GetArea() {
            return Area;
        }

        /// <summary>
        /// Closed figures. They are kept across ClearRuler, so earlier areas stay drawn while a new
        /// one is measured. Only ClearAll drops them.
        /// </summary>
        List<AreaPolygon> polygons;

        #region constructors

        public AreaRuler(CADImage cadImage, Control drawingControl) : base(cadImage, drawingControl) {
            vertices = new List<DPoint>();
            polygons = new List<AreaPolygon>();
        }
        #endregion

        public override void ClearAll() {
            base.ClearAll();
            polygons.Clear();
        }

        protected override void ClearRuler() {
            base.ClearRuler();
            vertices.Clear();
            cachedArea = 0;
        }

        protected override void AddLastSegment() {
            // Replaces the base version, which is not called. The figure is closed by a segment
            // from the last vertex back to the first, which needs at least one vertex.
            DPoint p1 = vertices[0];
            DPoint p2 = vertices[vertices.Count - 1];
            // Length of the closing segment, rounded to the chosen precision.
            decimal distance = MeasureFormat.Round(DPoint.Distance(p2, p1), Settings.Precision);
            Segments.Add(new Segment(p2, p1, "Distance = " + distance.ToString(), Image.Painter));
            // The perimeter in the text includes the closing segment, but the Perimeter property
            // is left unchanged. The angle is the closing segment's.
            SegmentMeasures.Add(MeasureFormat.FormatSegment(Segments.Count, p2, p1, distance, MeasureFormat.Round(DPoint.GetAngle(p2, p1), Settings.Precision), Settings.Precision) + "| Perimeter = " +
                (Perimeter + distance).ToString() + "| Area = " + Area.ToString());
            MeasureHistory.Add(new List<string>(SegmentMeasures));
            // AreaPolygon copies the vertex list, so clearing vertices later leaves the stored
            // figure intact.
            polygons.Add(new AreaPolygon(vertices, "Area = " + Area.ToString(), Image.Painter));
        }

        /// <summary>
        /// Обработчик события на отжатие кнопки мыши
        /// </summary>
        protected override void Ctrl_MouseUp(object sender, MouseEventArgs e) {
            // Must run first. After a segment completes, it moves the end point into Points[0],
            // which is the vertex recorded here.
            base.Ctrl_MouseUp(sender, e);
            // Each release while the figure is open records the current start point once. The
            // first release records the first click.
            if (Points.Count > 0 && !IsPolylineClosed && (vertices.Count == 0 || vertices[vertices.Count - 1] != Points[0])) {
                vertices.Add(Points[0]);
            }
            drawingControl.Invalidate();
        }

        /// <summary>
        /// Обработчик события зажатия кнопки мыши
        /// </summary>
        protected override void Control_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Middle && IsFinished) {
                // Otherwise the base handler would treat the press as a new start, reopening the
                // figure and clearing its vertices.
                return; // когда фигура бала дорисована - блокируем действие средней кнопки
            }
            base.Control_MouseDown(sender, e);
        }

        /// <summary>
        /// Обработчик события визуализации линейки
        /// </summary>
        protected override void Ctrl_Paint(object sender, PaintEventArgs e) {
            if (polygons.Count > 0) {
                foreach (var figure in polygons) {
                    figure.Draw(e.Graphics, Settings);
                }
            }
            // While the figure is open with three or more vertices, the vertices are drawn instead
            // of segments.
            if (vertices.Count > 2 && !IsPolylineClosed) {
                DrawVertices(e.Graphics, vertices);
            } else {
                base.Ctrl_Paint(sender, e);
            }
        }

        internal partial class AreaPolygon {
            private readonly List<CADImport.DPoint> points;
            private readonly string measureText;
            private readonly CADPresenter cadPresenter;

            internal AreaPolygon(List<CADImport.DPoint> vertices, string text, CADPresenter presenter) {
                points = new List<CADImport.DPoint>(vertices);
                measureText = text;
                cadPresenter = presenter;
            }
        }
    }
}
