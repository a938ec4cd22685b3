/*
 * ByteStreamEntity subclass inheriting its per-instance MemoryStream and adding nothing.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class EmptyStreamEntity : ByteStreamEntity
	{
		public EmptyStreamEntity()
		{
		}
	}
}
