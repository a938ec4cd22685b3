/*
 * OpenGL camera whose three overrides and Windows Forms control constructor have empty bodies, so
 * calling them changes nothing.
 */
using System.Drawing;
using CADImport;

namespace OpenGL.Camera {
    public class CADCameraOpenGL : CADCameraBase {
        public override void SetParameters(CADImage image, RectangleF Rect) {
        }
        public override void BeginDraw() {
        }
        public override void EndDraw() {
        }
        public CADCameraOpenGL(System.Windows.Forms.Control control) {

        }
    }

}
