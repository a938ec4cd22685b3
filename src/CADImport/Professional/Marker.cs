/*
 * Holds one editing handle tied to an entity point: the entity, its point, an index, a point-type
 * byte, and selection and visibility flags. Paint draws the handle as an 8x8 square. EntityEditor
 * keeps lists of these per entity handle. On the bitmap pass the square is also written into the
 * selector's selection matrix, which SnapTracker queries.
 */
using System;
using System.Drawing;
using CADImport;

namespace CADImport.Professional
{
    public class Marker
    {
        #region Элементы данных

        internal CADEntity markedEntity;
        internal DPoint markedPoint;
        internal int markIndex;
        /// <summary>
        /// Passed to EntityEditor's ddk together with markIndex when the trace of a dragged marker
        /// is drawn.
        /// </summary>
        internal byte markType;
        internal bool selectedFlag;
        /// <summary>
        /// Markers start visible, and Paint does nothing while this is false.
        /// </summary>
        internal bool visibleFlag = true;

        #endregion

        #region Свойства

        public bool Visible
        {
            get
            {
                return this.visibleFlag;
            }
            set
            {
                visibleFlag = value;
            }
        }
        /// <summary>
        /// Объект, к которому относится этот маркер
        /// </summary>
        public CADEntity Entity
        {
            get
            {
                return this.markedEntity;
            }
        }
        /// <summary>
        /// Индекс маркера в коллекции
        /// </summary>
        public int Index
        {
            get
            {
                return this.markIndex;
            }
        }
        /// <summary>
        /// Точка, в которой расположен маркер
        /// </summary>
        public DPoint Point
        {
            get
            {
                return this.markedPoint;
            }
            set
            {
                this.markedPoint = value;
            }
        }
        /// <summary>
        /// Выбран маркер или нет
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selectedFlag;
            }
            set
            {
                this.selectedFlag = value;
            }
        }
        #endregion

        #region Methods

        public Marker(CADEntity ent, byte typePt, int index, DPoint pt)
        {
            markedEntity = ent;
            markIndex = index;
            markedPoint = pt;
            markType = typePt;
        }

        public void Paint(Graphics gr, CADImage img)
        {
            if (!visibleFlag)
                return;
            // On the bitmap pass the painter's marker brush is set for this marker before drawing,
            // and it is set again at the end.
            if (img.Painter.IsDrawOnBitMap)
            {
                img.Painter.SetMarkerBrush(this);
            }
            Point p = img.GDIPainter.GetPoint(markedPoint);
            // A marker whose screen point lies outside the draw target's clip bounds is skipped
            // entirely, including the selection-matrix write.
            if (!img.GDIPainter.DrawTarget.ClipBounds.Contains(p.X, p.Y))
            {
                return;
            }
            // The square is centred on the screen point: p = (100, 60) gives (96, 56, 8, 8).
            // Tomato fill means selected, yellow means not, and both get a blue outline.
            Rectangle r = new Rectangle(p.X - 4, p.Y - 4, 8, 8);
            if (selectedFlag)
                gr.FillRectangle(Brushes.Tomato, r);
            else
                gr.FillRectangle(Brushes.Yellow, r);

            gr.DrawRectangle(Pens.Blue, r);
            if (img.Painter.IsDrawOnBitMap)
            {
                // Only on the bitmap pass is the same square filled into the selection matrix, so
                // a later GetMatrix at those pixels can return this marker.
                img.Selector.SelectionMatrix.Graph.FillRectangle(img.Selector.SelectionMatrix.Brush, r);
            }
            img.Painter.SetMarkerBrush(this);
        }
        #endregion
    }
}
