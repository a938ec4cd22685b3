/*
 * GroupCodeRecordBase subclass with an ObjectRef list and a flags byte. Its AddRecord returns
 * false for every code, so nothing is stored.
 */
using System.Collections.Generic;
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class ObjectListRecordReader : GroupCodeRecordBase
	{
		private List<ObjectRef> objectRefs;

		private byte flags;

		public ObjectListRecordReader()
		{
			objectRefs = new List<ObjectRef>();
		}

		protected override bool AddRecord(int code, GroupCodeReader reader)
		{
			return false;
		}
		
    }
}
