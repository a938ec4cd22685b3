using System;
using System.Collections.Generic;

namespace CADImport
{
	/// <summary>
	/// A list that clones (items that are ICloneable are cloned) and disposes its items.
	/// </summary>
	[Serializable]
	public class CADCollection<T> : List<T>, ICloneable, IDisposable
	{
		public CADCollection() : base() { }
		public CADCollection(int capacity) : base(capacity) { }
		public CADCollection(IEnumerable<T> collection) : base(collection) { }

		/// <summary>
		/// Index of the last item, -1 when empty.
		/// </summary>
		public int Last
		{
			get { return Count - 1; }
		}

		public virtual object Clone()
		{
			CADCollection<T> result = (CADCollection<T>)Activator.CreateInstance(GetType());
			foreach (T item in this)
			{
				ICloneable cloneable = item as ICloneable;
				result.Add(cloneable != null ? (T)cloneable.Clone() : item);
			}
			return result;
		}

		public virtual void Dispose()
		{
			foreach (T item in this)
				CADConst.DisposeObject(item);
			Clear();
		}
	}
}
