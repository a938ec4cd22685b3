/*
 * Adds radius handling to a two-entity tool whose second entity must be a line. The tool ends once
 * ChangeEntity accepts the first selected entity, either on activation or after a mouse click.
 */
namespace Editing
{
    using CADImport;
    using CADImport.Professional;
    using System.Windows.Forms;

    internal partial class RadiusTool : TwoEntitiesTool
    {
        private double radius;

        public RadiusTool(CADImage image, Control drawingControl)
            : base(image, drawingControl)
        {
        }

        public override bool ActivateTool()
        {
            // ChangeEntity is tried only when base activation succeeded and SecondEnt is a line.
            return ((base.ActivateTool() && (base.SecondEnt.EntType == EntityType.Line)) && this.ChangeEntity(base.Image.SelectedEntities[0]));
        }

        protected override void Control_MouseDown(object sender, MouseEventArgs e)
        {
            base.Control_MouseDown(sender, e);
            if ((base.Image.SelectedEntities.Count > 0) && this.ChangeEntity(base.Image.SelectedEntities[0]))
            {
                this.DeactivateTool();
            }
        }

        public override void DeactivateTool()
        {
            base.Image.ClearSelection();
            base.Image.ClearMarkers();
            base.DeactivateTool();
        }

        public double Radius
        {
            get
            {
                return this.radius;
            }
            set
            {
                // Zero, negative and NaN values are ignored, and the previous radius is kept.
                if (value > 0.0)
                {
                    this.radius = value;
                }
            }
        }
    }
}
