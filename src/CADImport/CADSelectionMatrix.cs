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
		public Graphics Graph { get; internal set; }

		public Brush Brush { get; internal set; }
	}
}
