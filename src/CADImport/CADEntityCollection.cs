using System;

namespace CADImport
{
	/// <summary>
	/// A list of entities that also finds and removes them by handle.
	/// </summary>
	[Serializable]
	public class CADEntityCollection : CADCollection<CADEntity>
	{
		public new CADEntity this[int index]
		{
			get { return base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// The entity with this handle, or null.
		/// </summary>
		public CADEntity this[ulong handle]
		{
			get { return Find(e => e.Handle == handle); }
		}

		public bool Remove(ulong handle)
		{
			return RemoveAll(e => e.Handle == handle) > 0;
		}
	}
}
