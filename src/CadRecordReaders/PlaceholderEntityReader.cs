/*
 * EntityBase subclass with no fields or behavior of its own.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class PlaceholderEntityReader : EntityBase
	{
		public PlaceholderEntityReader()
		{
		}
	}
}
