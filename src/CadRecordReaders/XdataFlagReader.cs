/*
 * XdataEntityBase subclass adding one private bool and no behavior.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class XdataFlagReader : XdataEntityBase
	{
		private bool flag;

		public XdataFlagReader()
		{
		}
	}
}
