/*
 * Typed collection of DXFReference items built on CollectionBase. The typed members forward to the
 * inner list, and validation rejects any other value.
 */
using System;
using System.Collections.Generic;
using CADImport.DXF;
using System.Xml.Serialization;

namespace	CADImport {

	[Serializable]
	public class CADDXFReferenceCollection : System.Collections.CollectionBase {
		public DXFReference this [int index] {
			get {
				return ((DXFReference)(this.List [index]));
			}
			set {
				this.List [index] = value;
			}
		}

		/// <summary>
		/// Returns the zero-based index at which the item was appended.
		/// </summary>
		public int Add (DXFReference value) {
			return this.List.Add (value);
		}

		public int IndexOf (DXFReference value) {
			return this.List.IndexOf (value);
		}

		public void Insert (int index, DXFReference value) {
			this.List.Insert (index, value);
		}

		public void Remove (DXFReference value) {
			this.List.Remove (value);
		}

		public bool Contains (DXFReference value) {
			return this.List.Contains (value);
		}

		/// <summary>
		/// CollectionBase calls this before inserts, sets and removals. A null value also fails the
		/// type test, so it is rejected with ArgumentException.
		/// </summary>
		protected override void OnValidate (System.Object value) {
			if (!(value is DXFReference))
				throw new System.ArgumentException ("value must be of type DXFReference.", "value");
		}
	}

}
