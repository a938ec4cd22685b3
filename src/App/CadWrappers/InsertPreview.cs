/*
 * Holds the display attributes for a block insert preview. The line type, scale, layer and colour
 * come from one insert and the block source from another. Up to two preview bitmaps are released
 * together on Dispose.
 */
using System;
using CADImport;
using System.Drawing;

namespace App.CadWrappers {
	class InsertPreview : IDisposable {
		#region IDisposable Members
		public void Dispose () {
			foreach (Bitmap bmp in previewBitmaps)
				if (bmp != null)
					bmp.Dispose ();
		}

		#endregion

		internal InsertPreview (CADInsert ins, CADInsert blockIns) {
			this.lineType = ins.LineType;
			this.scaleFactor = ins.aje;
			this.layer = ins.Layer;
			this.color = ins.Color;
			this.sourceInsert = blockIns;
		}
		internal Bitmap[] previewBitmaps = new Bitmap [2] { null, null};
		internal Color color;
		internal CADLayer layer;
		internal CADLineType lineType;
		internal float scaleFactor;
		internal CADInsert sourceInsert;
	}
}
