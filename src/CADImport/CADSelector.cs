using System;

namespace CADImport
{
	/// <summary>
	/// Selects the image's entities and keeps the undo records of the edits made to them.
	/// </summary>
	public class CADSelector
	{
		private readonly CADUndoStorage storage = new CADUndoStorage();
		public CADSelectionMatrix SelectionMatrix = new CADSelectionMatrix();

		public CADUndoStorage Storage
		{
			get { return storage; }
		}

		/// <summary>
		/// Marks the entity selected; the caller puts it in the image's SelectedEntities.
		/// </summary>
		public void DoSelectEntity(CADEntity entity)
		{
			entity.Selected = true;
		}
	}
}
