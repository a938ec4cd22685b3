using System;

namespace CADImport
{
	/// <summary>
	/// A drawing: its converter (the model), the layout shown, the selection, and the extents
	/// that the painter maps onto the screen.
	/// </summary>
	public class CADImage
	{
		private readonly CADConverter converter = new CADConverter();
		private readonly CADLayout currentLayout;
		private readonly CADSelector selector;
		private readonly CADPresenter painter;
		private readonly CADEntityCollection selectedEntities = new CADEntityCollection();
		private DRect extents = DRect.BadRect;

		public CADImage()
		{
			currentLayout = new CADLayout(converter.Entities);
			selector = new CADSelector();
			painter = new CADPresenter(this);
		}

		public CADConverter Converter
		{
			get { return converter; }
		}

		/// <summary>
		/// The model layout: its entities are the converter's entities.
		/// </summary>
		public CADLayout CurrentLayout
		{
			get { return currentLayout; }
		}

		public CADSelector Selector
		{
			get { return selector; }
		}

		public CADPresenter Painter
		{
			get { return painter; }
		}

		public CADPresenter GDIPainter
		{
			get { return painter; }
		}

		public CADEntityCollection SelectedEntities
		{
			get { return selectedEntities; }
		}

		public int SelectEntitiesCount
		{
			get { return selectedEntities.Count; }
		}

		/// <summary>
		/// The width of the drawing's extents, in drawing units (0 before GetExtents or when
		/// empty).
		/// </summary>
		public double AbsWidth
		{
			get { return extents.IsBad ? 0 : extents.Width; }
		}

		public double AbsHeight
		{
			get { return extents.IsBad ? 0 : extents.Height; }
		}

		internal DRect Extents
		{
			get { return extents; }
		}

		/// <summary>
		/// The rectangle of the control, in pixels, that the extents are drawn onto (y up in the
		/// drawing, down on the screen); the painter's GetPoint and the rulers map through it.
		/// </summary>
		public System.Drawing.RectangleF DrawRect { get; set; }

		/// <summary>
		/// Drawing units per raster pixel along X: the model keeps no units or scale, so one
		/// unit is one pixel and AbsWidth / MMToPixelX is the one-pixel-per-unit width.
		/// </summary>
		public double MMToPixelX
		{
			get { return 1; }
		}

		/// <summary>
		/// Drawing units per raster pixel along Y, as MMToPixelX.
		/// </summary>
		public double MMToPixelY
		{
			get { return 1; }
		}

		/// <summary>
		/// The image keeps no grip markers of its own; the editors that make them clear theirs.
		/// </summary>
		public void ClearMarkers()
		{
		}

		/// <summary>
		/// The image keeps no snap trace of its own; a snap tracker clears its own.
		/// </summary>
		public void ClearSnapTrace()
		{
		}

		public void ClearSelection()
		{
			foreach (CADEntity entity in selectedEntities)
				entity.Selected = false;
			selectedEntities.Clear();
		}

		/// <summary>
		/// Computes the drawing's extents from the bounds of the layout's entities.
		/// </summary>
		public void GetExtents()
		{
			extents = DRect.BadRect;
			foreach (CADEntity entity in currentLayout.Entities)
				extents.Add(entity.Box);
		}

		/// <summary>
		/// Takes the entity out of the drawing and out of the selection.
		/// </summary>
		public void RemoveEntity(CADEntity entity)
		{
			converter.Entities.Remove(entity);
			if (selectedEntities.Remove(entity))
				entity.Selected = false;
		}
	}
}
