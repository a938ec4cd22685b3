using System;
using System.Drawing;

namespace CADImport
{
	/// <summary>
	/// The selector's hit matrix: a bitmap on which entities and markers are filled, so a pixel
	/// tells what lies under the mouse.
	/// </summary>
	public class CADSelectionMatrix
	{
		internal Bitmap Bitmap { get; private set; }

		public Graphics Graph { get; internal set; }

		public Brush Brush { get; internal set; }

		/// <summary>
		/// Makes the matrix a new, empty bitmap of the control's size that Graph draws on.
		/// </summary>
		public void SetSize(int width, int height)
		{
			if (Graph != null)
				Graph.Dispose();
			if (Bitmap != null)
				Bitmap.Dispose();
			Bitmap = new Bitmap(width, height);
			Graph = Graphics.FromImage(Bitmap);
		}
	}
}
