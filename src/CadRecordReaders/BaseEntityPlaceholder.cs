/*
 * Empty EntityBase subclass that adds no fields or behavior; HandleHolderEntity extends it.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class BaseEntityPlaceholder : EntityBase
	{
		public BaseEntityPlaceholder()
		{
		}
	}
}
