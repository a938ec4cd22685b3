/*
 * Carries the formatting state of a text run: font, paragraph settings, offset, position and a
 * line flag. It can be copied and disposed.
 */
using System;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime;
namespace App.CadWrappers {
	[Serializable]
	class TextState : System.ICloneable, System.IDisposable {
		#region ICloneable Members

		public object Clone () {
		    // Each field is copied by plain assignment, so struct fields are copied but any arrays
		    // inside them, such as the paragraph tabs, stay shared with the source.
		    TextState copy = new TextState ();
		    copy.fontParams = fontParams;
		    copy. hasLine = hasLine;
		    copy.offset = offset;
		    copy.paragraphParams = paragraphParams;
		    copy.textPos = textPos;
		    return copy;
		}

		#endregion
		public TextState  () {
		    paragraphParams.forcedStepY = Double.NaN;
		}
		public CADImport.FontParams	fontParams;
		public bool hasLine;
		public CADImport.CAD2DPoint	offset;
		public CADImport.ParagraphParams	paragraphParams;
		public CADImport.CADTextPos	textPos;
		#region IDisposable Members

		public void Dispose () {
			CADImport.CADConst.DisposeObject (paragraphParams);
		}

		#endregion
	}
}
