/*
 * Abstract camera: set image and rectangle, begin drawing, end drawing.
 */
using System.Drawing;

namespace CADImport {
 public abstract class CADCameraBase {
  public abstract void SetParameters( CADImage image, RectangleF Rect );
  public abstract void BeginDraw();
  public abstract void EndDraw();
 }
}
