/*
 * Empty EntityBase subclass; all behavior comes from the base class.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class PlainEntityReader : EntityBase
	{
		public PlainEntityReader()
		{
		}
	}
}
