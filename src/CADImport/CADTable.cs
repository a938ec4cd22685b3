using System;

namespace CADImport
{
	/// <summary>
	/// A table of the drawing; loading it gives its entities without a handle a new one.
	/// </summary>
	[Serializable]
	public class CADTable : CADGroup
	{
		protected virtual void ChangeHandle(CADConverter conv)
		{
			foreach (CADEntity entity in fEntities)
				if (entity.Handle == 0)
					conv.OnCreate(entity);
		}

		public override void Loaded(CADConverter converter)
		{
			ChangeHandle(converter);
			base.Loaded(converter);
		}
	}
}
