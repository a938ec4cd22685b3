using System.Windows.Forms;

namespace CADImport.Professional
{
	/// <summary>
	/// A tool that works on two entities: SecondEnt, taken from the selection when the tool
	/// starts, and the entity the user picks next on the control.
	/// </summary>
	public class TwoEntitiesTool : Tool
	{
		public TwoEntitiesTool(CADImage image, Control control)
			: base(image, control)
		{
		}

		public CADEntity SecondEnt { get; set; }

		/// <summary>
		/// Starts with exactly one selected entity: it becomes SecondEnt and stays selected, and
		/// mouse-downs on the control reach Control_MouseDown.
		/// </summary>
		public override bool ActivateTool()
		{
			if (Image == null || Image.SelectEntitiesCount != 1)
				return false;
			SecondEnt = Image.SelectedEntities[0];
			SetHandlerSubscribe(true);
			return true;
		}

		/// <summary>
		/// SecondEnt leaves the selection list (it stays marked), so the first selected entity is
		/// the one just picked.
		/// </summary>
		protected override void Control_MouseDown(object sender, MouseEventArgs e)
		{
			if (SecondEnt != null)
				Image.SelectedEntities.Remove(SecondEnt);
		}

		public override void DeactivateTool()
		{
			if (SecondEnt != null)
			{
				SecondEnt.Selected = false;
				SecondEnt = null;
			}
			base.DeactivateTool();
		}
	}
}
