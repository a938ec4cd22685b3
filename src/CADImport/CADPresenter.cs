using System;
using System.Drawing;
using CADImport.Professional;

namespace CADImport
{
	/// <summary>
	/// Draws an image on the screen.
	/// </summary>
	public class CADPresenter
	{
		private readonly CADImage image;

		public CADPresenter(CADImage image)
		{
			this.image = image;
		}

		/// <summary>
		/// The graphics the image is drawn on; markers outside its clip bounds are not painted.
		/// </summary>
		public Graphics DrawTarget { get; set; }

		/// <summary>
		/// True while the selector's hit matrix has a bitmap: markers painted are filled into it too.
		/// </summary>
		public bool IsDrawOnBitMap
		{
			get { return image.Selector.SelectionMatrix.Graph != null; }
		}

		/// <summary>
		/// The pixel of the control that shows the drawing point: the image's extents map onto its
		/// DrawRect, y up in the drawing and down on the screen.
		/// </summary>
		public Point GetPoint(DPoint point)
		{
			RectangleF r = image.DrawRect;
			DRect ext = image.Extents;
			return new Point((int)Math.Round(r.Left + (point.X - ext.left) * r.Width / ext.Width),
				(int)Math.Round(r.Top + (ext.top - point.Y) * r.Height / ext.Height));
		}

		/// <summary>
		/// Gives the hit matrix the brush of the marker: its colour carries the marker's index, so a
		/// pixel of the matrix tells which marker lies there.
		/// </summary>
		internal void SetMarkerBrush(Marker marker)
		{
			CADSelectionMatrix matrix = image.Selector.SelectionMatrix;
			if (matrix.Brush != null)
				matrix.Brush.Dispose();
			matrix.Brush = new SolidBrush(Color.FromArgb(unchecked((int)0xFF000000) | marker.Index));
		}
	}
}
