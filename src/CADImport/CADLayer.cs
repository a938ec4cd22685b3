using System;

namespace CADImport
{
	/// <summary>
	/// A layer; entities on a locked layer are not edited.
	/// </summary>
	[Serializable]
	public class CADLayer : CADPenTableItem
	{
		public bool Locked { get; set; }

		public string LowStrName
		{
			get { return Name.ToLower(); }
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			CADLayer layer = source as CADLayer;
			if (layer != null)
				Locked = layer.Locked;
		}
	}
}
