/*
 * GroupCodeRecordBase subclass whose AddRecord override returns false for every group code without
 * calling the base, so the inherited record list gets nothing.
 */
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
	internal class GroupCodeCounterReader : GroupCodeRecordBase
	{
		private int count;

		protected override bool AddRecord(int code, GroupCodeReader reader)
		{
			return false;
		}

		public GroupCodeCounterReader()
		{
		}
	}
}
