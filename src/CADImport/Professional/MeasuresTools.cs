/*
 * Keeps one shared set of three rulers (line, polyline and area) for an image and drawing control,
 * and switches between them. getInstance creates the set on its first call and returns that same
 * object afterwards, ignoring any later arguments. Image can still be replaced through its setter
 * and is handed to a ruler each time that ruler is enabled. Enabling one ruler deactivates the
 * other two, so through these methods at most one stays active, and CurrentRuler points at the one
 * enabled last.
 */
using System.Windows.Forms;
using Editing;

namespace CADImport.Professional
{
    public class MeasuresTools
    {
        private static MeasuresTools _instance;
        private readonly LineRuler _lineRulerTool;
        private readonly PolyRuler _polyRulerTool;
        private readonly AreaRuler _areaRuler;

        public CADImage Image { get; set; }

        public IRulerMeasure CurrentRuler { get; private set; }

        /// <summary>
        /// True while any of the three rulers is activated, even if it is not CurrentRuler.
        /// </summary>
        public bool IsActive => _lineRulerTool.IsActivated || _polyRulerTool.IsActivated || _areaRuler.IsActivated;

        private MeasuresTools(CADImage image, Control drawingControl)
        {
            Image = image;
            _lineRulerTool = new LineRuler(Image, drawingControl);
            _polyRulerTool = new PolyRuler(Image, drawingControl);
            _areaRuler = new AreaRuler(Image, drawingControl);
        }

        public static MeasuresTools getInstance(CADImage image, Control drawingControl)
        {
            if (_instance == null)
            {
                _instance = new MeasuresTools(image, drawingControl);
            }

            return _instance;
        }

        /// <summary>
        /// A RulerType without a case here changes nothing.
        /// </summary>
        public void SetCurrentRuler(RulerType rulerType, bool isActivate = true)
        {
            switch (rulerType)
            {
                case RulerType.Ruler:
                    SetRuler(isActivate);
                    break;
                case RulerType.PolyRuler:
                    SetPolyRuler(isActivate);
                    break;
                case RulerType.AreaRuler:
                    SetAreaRuler(isActivate);
                    break;
            }
        }

        public void SetRuler(bool enabled)
        {
            if (enabled)
            {
                // The ruler receives the current Image before activation, so an image set after
                // getInstance reaches it.
                _lineRulerTool.Image = Image;
                _lineRulerTool.ActivateTool();
                CurrentRuler = _lineRulerTool;
                if (_areaRuler.IsActivated)
                {
                    _areaRuler.DeactivateTool();
                }    
                if(_polyRulerTool.IsActivated)
                {
                    _polyRulerTool.DeactivateTool();
                }
            }
            else
            {
                // Disabling deactivates only this ruler and leaves CurrentRuler pointing at it.
                _lineRulerTool.DeactivateTool();
            }
        }

        public void SetAreaRuler(bool enabled)
        {
            if (enabled)
            {
                _areaRuler.Image = Image;
                _areaRuler.ActivateTool();
                 CurrentRuler = _areaRuler;
                 if (_lineRulerTool.IsActivated)
                {
                    _lineRulerTool.DeactivateTool();
                } 
                if(_polyRulerTool.IsActivated)
                {
                    _polyRulerTool.DeactivateTool();
                }
            }
            else
            {
                _areaRuler.DeactivateTool();
            }
        }

        public void SetPolyRuler(bool enabled)
        {
            if (enabled)
            {
                _polyRulerTool.Image = Image;
                _polyRulerTool.ActivateTool();
                 CurrentRuler = _polyRulerTool;
                if (_lineRulerTool.IsActivated)
                {
                    _lineRulerTool.DeactivateTool();
                } 
                if(_areaRuler.IsActivated)
                {
                    _areaRuler.DeactivateTool();
                }
                  
            }
            else
            {
                _polyRulerTool.DeactivateTool();
            }
        }
    }
}
