/*
 * Edits the entities of a CADImage. It keeps marker lists keyed by entity handle, draws
 * rubber-band traces while a marker or a selection is dragged, applies moves and deletions, and
 * passes history entries from its undo and redo stacks to ddk and ddo. Where history is recorded,
 * ddk is called with an Operation value before the entities change. After a move, the entity's
 * marker list is dropped from markerCollections and ddm is called for that entity. currentMarker
 * is the dragged marker, and several members read it without a null check, so it must be set
 * first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using CADImport;
using App.CadWrappers;

namespace Editing
{
    internal partial class EntityEditor
    {
        #region Свойства класса
        internal CADImage image;
        /// <summary>
        /// Holds one marker list per entity handle. Moves remove the moved entity's entry, and
        /// ClearMarkers empties the whole map.
        /// </summary>
        internal Dictionary<ulong, CADCollection<CADImport.Professional.Marker>> markerCollections;
        internal CADImport.Professional.Marker currentMarker;
        internal DPoint currentPoint;

        /// <summary>
        /// The most recent entry is on top. Undo and Redo read it with Peek and never pop it
        /// themselves.
        /// </summary>
        private Stack<CADImport.Professional.RedoClass> undoStack;

        private Stack<CADImport.Professional.RedoClass> redoStack;
        #endregion

        /// <summary>
        /// Returns null for a null entity. Otherwise it returns a fresh empty list, which is stored
        /// under the handle only if no list exists yet. If one already exists, that list stays in
        /// the map and the returned one is not added.
        /// </summary>
        public CADCollection<CADImport.Professional.Marker> AddNewEntityMarkerCollect(CADEntity ent)
        {
            CADCollection<CADImport.Professional.Marker> newMarkerCollec = new CADCollection<CADImport.Professional.Marker>();
            if (ent == null)
            {
                return null;
            }
            if (!markerCollections.ContainsKey(ent.Handle))
            {
                markerCollections.Add(ent.Handle, newMarkerCollec);
            }
            return newMarkerCollec;
        }



        /// <summary>
        /// Returns the list of the entity that owns currentMarker, or null when there is no current
        /// marker or entity. The Dictionary indexer throws KeyNotFoundException if the handle has
        /// no list. The setter needs currentMarker and its entity to be non-null.
        /// </summary>
        public CADCollection<CADImport.Professional.Marker> Markers
        {
            get
            {
                if (currentMarker != null)
                {
                    if (currentMarker.markedEntity != null)
                        return markerCollections[currentMarker.markedEntity.Handle];
                    else
                        return null;
                }
                else
                    return null;
            }
            set
            {
                markerCollections[currentMarker.markedEntity.Handle] = value;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public EntityEditor(CADImage image)
        {
            this.image = image;
            markerCollections = new Dictionary<ulong, CADCollection<CADImport.Professional.Marker>>();
            undoStack = new Stack<CADImport.Professional.RedoClass>();
            redoStack = new Stack<CADImport.Professional.RedoClass>();
            // History recording starts enabled, and suppressRecord keeps its default of false.
            isUndoEnabled = true;
        }

        #region Отслеживание изменения вершины юзером
        /// <summary>
        /// Динамика объекта при перемещении маркера, к которому он относится
        /// </summary>
        /// <param name="dx">атн 2Д </param>
        /// <param name="dy">атн 2Д </param>
        /// <param name="control">Контрол рисования</param>

        public void DrawMarkerChangeEntityTrace(int dx, int dy, Control control)
        {
            // Does nothing without a current marker. The overload below also reads currentMarker
            // for the index and type.
            if (currentMarker == null)
                return;
            DrawMarkerChangeEntityTrace(dx, dy, currentMarker.markedEntity, control);
        }

        public void DrawMarkerChangeEntityTrace(int dx, int dy, CADEntity ent, Control control)
        {
            if (ent == null)
            {
                return;
            }
            // The trace is drawn on a copy made with the runtime type's parameterless constructor
            // and AssignEntity, so ent itself is not modified.
            Type t = ent.GetType();
            CADEntity tempEnt = Activator.CreateInstance(t) as CADEntity;
            tempEnt.AssignEntity(ent);
            // Converts pixels to drawing units. With yx.Width 800 and AbsWidth 400, scale is 2, so
            // dx 10 and dy 6 give p = (-5, 3, 0) before CADConst.ftk is applied with image.ago.
            double scale = image.Painter.yx.Width / image.AbsWidth;
            DPoint p = new DPoint(-(double)dx / scale, (double)dy / scale, 0);
            CADConst.ftk(ref p, image.ago);
            // If ddk returns no point array for the handle, nothing is drawn.
            DPoint[] assocEnt = ddk(ent.Handle);
            if (assocEnt == null)
            {
                return;
            }
            // ddk changes the array by ref using the dragged marker's index and type. The array is
            // then passed to the copy through aia, and the copy draws with offsets 0, 0.
            ddk(ref assocEnt, p, currentMarker.markIndex, currentMarker.markType);
            tempEnt.aif = currentMarker.Index;
            tempEnt.aia(assocEnt, image.Converter);
            tempEnt.DrawEntityTrace(0, 0, image, control);
            tempEnt = null;
        }

        #endregion

        #region Отслеживание изменения всех выделенных объектов
        public void ChangePositionSelectedEntities(double dx, double dy, double dz, Graphics graph, bool det, CADEntityCollection entCollect)
        {
            // Called once for the whole collection with Operation.Change, before any entity moves.
            ddk(entCollect, CADImport.Professional.Operation.Change);
            for (int cntSortedList = 0; cntSortedList < entCollect.Count; cntSortedList++)
            {
                CADEntity m_Entity = entCollect[cntSortedList];
                // A fresh point is made on each pass because CorrectByGrid rewrites it by ref.
                // This way every entity gets the same grid-corrected offset, not a correction
                // stacked on the previous one.
                DPoint point = new DPoint(dx, dy, dz);
                this.image.CorrectByGrid(ref point);
                this.ChangePositionSelectedEntity(point.X, point.Y, point.Z, graph, det, m_Entity);
                // The moved entity's marker list is dropped before ddm runs for it.
                this.markerCollections.Remove(m_Entity.Handle);
                ddm(m_Entity);
            }
        }
        /// <summary>
        /// Unlike the collection overload, this one records no history and does not grid-correct
        /// the offset.
        /// </summary>
        public void ChangePositionSelectedEntities(double dx, double dy, double dz, Graphics graph, bool det, SortedList entCollect)
        {
            for (int cntSortedList = 0; cntSortedList < entCollect.Count; cntSortedList++)
            {
                CADEntity m_Entity = (CADEntity)entCollect.GetByIndex(cntSortedList);
                this.ChangePositionSelectedEntity(dx, dy, dz, graph, det, m_Entity);
                this.markerCollections.Remove(m_Entity.Handle);
                ddm(m_Entity);
            }
        }

        /// <summary>
        /// Динамика объекта при перемещении объекта
        /// </summary>
        public void DrawMoveEntityTrace(int dx, int dy, CADEntityCollection lstEnt, Control control)
        {
            // Works on a copy so that filtering out CADMatrix, CADRect and CADPage entities leaves
            // the caller's collection untouched.
            List<CADEntity> tempLst = new List<CADEntity>(lstEnt);
            tempLst.RemoveAll(delegate(CADEntity cADEntity) { return cADEntity is CADMatrix ||
                cADEntity is CADRect || cADEntity is CADPage; });
            for (int i = 0; i < tempLst.Count; i++)
            {
                tempLst[i].DrawEntityTrace(dx, dy, image, control);
            }
        }
        /// <summary>
        /// Устанавливает позицию для объектов
        /// </summary>
        /// <param name="dx">dx- 2D</param>
        /// <param name="dy">dy- 2D</param>
        /// <param name="dz">dz- 2D</param>
        /// <param name="graph">Размер вью</param>
        /// <param name="det">Det</param>
        /// <param name="ent">Объект, к которому устанавливаем новую позицию</param>

        public void ChangePositionSelectedEntity(double dx, double dy, double dz, Graphics graph, bool det, CADEntity ent)
        {
            // With det true the entity is only changed. Otherwise GDIPainter.bmj is assigned graph
            // and then OnDraw is called for the entity.
            ent.ChangeEntity(dx, dy, dz, image.Converter);
            if (!det)
            {
                this.image.GDIPainter.bmj = graph;
                ent.OnDraw(ent);
            }
        }
        public void InvalidateSelectedEntities(Graphics graph, SortedList lst)
        {
            // bmj is assigned once before the loop, and then every entity in lst gets OnDraw.
            image.GDIPainter.bmj = graph;
            for (int i = 0; i < lst.Count; i++)
            {
                CADEntity ent = (CADEntity)lst.GetByIndex(i);
                ent.OnDraw(ent);
            }
        }
        public void InvalidateSelectedEntities(Graphics graph, CADEntityCollection lst)
        {
            image.GDIPainter.bmj = graph;
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].OnDraw(lst[i]);
            }
        }
        #endregion

        #region Установка позиции
        /// <summary>
        /// Установка позиции у маркера, который был выделен и затащен в новое место
        /// </summary>
        /// <param name="dx">DX- 2D</param>
        /// <param name="dy">DY- 2D</param>
        /// <param name="dz">DZ- 2D</param>

        public void SetNewEntityMarkerPos(double dx, double dy, double dz)
        {
            // Needs currentMarker to be set. History is recorded with Operation.Change before
            // ddk(dx, dy, dz) runs. Then the entity's marker list is dropped and ddm runs for it.
            ddk(this.currentMarker.markedEntity, CADImport.Professional.Operation.Change);
            ddk(dx, dy, dz);
            this.markerCollections.Remove(currentMarker.markedEntity.Handle);
            ddm(currentMarker.markedEntity);
        }

        public bool RemoveEntity(CADEntity ent, bool createUndo)
        {
            if (ent == null)
            {
                return false;
            }
            // Any exception while recording, clearing the image's markers or removing the handle
            // from the converter's entities produces false. With createUndo false, no history is
            // written.
            try
            {
                if (createUndo)
                    ddk(ent, CADImport.Professional.Operation.Delete);
                this.image.ClearMarkers();
                image.Converter.Entities.Remove(ent.Handle);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool RemoveEntity(CADEntityCollection entCollect, bool createUndo)
        {
            if (entCollect == null)
            {
                return false;
            }
            // History is written once for the whole collection. Each entity is then removed with
            // createUndo false, so no per-entity entries appear. The result is true even if
            // individual removals fail.
            if (createUndo)
            {
                ddk(entCollect, CADImport.Professional.Operation.Delete);
             
            }
            for (int i = 0; i < entCollect.Count; i++)
            {
                RemoveEntity(entCollect[i], false);
            }
           
            return true;
        }

        public CADImport.Professional.Marker CurrentMarker
        {
            get
            {
                return currentMarker;
            }
        }

        #region ************************ Undo, Redo (2)**************************************************/

        /// <summary>
        /// Возвращаемся назад
        /// </summary>

        public void Undo()
        {
            // A null or empty undo stack means nothing happens.
            if (UndoCollection == null)
                return;
            if (UndoCollection.Count == 0)
                return;
            // Markers and selection are cleared before the top entry goes to ddk. If
            // ddk(UndoCollection) returns true, the new top entry is passed to ddk as well.
            ClearMarkers();
            image.ClearSelection();
            ddk(this.UndoCollection.Peek());                   
            if (ddk(UndoCollection))
            {
                ddk(UndoCollection.Peek());
            }
        }

        /// <summary>
        /// Возвращаемся обратно
        /// </summary>
        
        public void Redo()
        {
            if (RedoCollection == null)
                return;
            if (RedoCollection.Count == 0)
                return;
            // Markers and selection are cleared only when something is selected.
            if(image.SelectEntitiesCount > 0)
            {
                image.ClearMarkers();
                image.ClearSelection();
            }
            
            // Both ddo calls receive the entry read here, before ddk(RedoCollection) runs. The
            // second call happens only when ddk(RedoCollection) returns true.
            CADImport.Professional.RedoClass m_Undo = RedoCollection.Peek();            
            ddo(m_Undo);
            if (ddk(RedoCollection))
            {
                ddo(m_Undo);
            }
        }



        #endregion

        /// <summary>
        /// Очищает коллекцию маркеров
        /// </summary>
        public void ClearMarkers()
        {
            markerCollections.Clear();
        }

        /// <summary>
        /// Устанавливаем новую позицию для объекта
        /// </summary>
        /// <param name="ent">объект</param>
        /// <param name="dx">dx- 2D</param>
        /// <param name="dy">dy- 2D</param>
        /// <param name="dz">dz- 2D</param>
       
        public void SetNewPosEntity(double dx, double dy, double dz, CADEntity ent)
        {
            // Clears every marker list, not just this entity's.
            markerCollections.Clear();
            ent.ChangeEntity(dx, dy, dz, image.Converter);
            ddm(ent);
        }
        public void SetNewPosEntityExt(double dx, double dy, double dz, Graphics graph, CADEntityCollection entCollect)
        {
            markerCollections.Clear();
            // With det true the entities are moved without drawing. ddm then runs for each entity
            // again, in addition to the call made inside ChangePositionSelectedEntities.
            ChangePositionSelectedEntities(dx, dy, dz, graph, true, entCollect);
            for (int i = 0; i < entCollect.Count; i++)
            {
                CADEntity ent = entCollect[i];
                ddm(ent);
            }
        }

        public bool UndoMode
        {
            get { return isUndoEnabled; }
            set { isUndoEnabled = value; }
        }

        public Stack<CADImport.Professional.RedoClass> UndoCollection
        {
            get { return undoStack; }
            set { undoStack = value; }
        }
        public Stack<CADImport.Professional.RedoClass> RedoCollection
        {
            get { return redoStack; }
            set { redoStack = value; }
        }

        /// <summary>
        /// Exposed as UndoMode and set to true in the constructor.
        /// </summary>
        internal bool isUndoEnabled;
        internal bool suppressRecord;
        #endregion
    }
}
