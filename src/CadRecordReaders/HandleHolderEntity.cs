/*
 * BaseEntityPlaceholder subclass that adds a protected ulong handle for derived classes.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class HandleHolderEntity : BaseEntityPlaceholder
	{
		protected ulong handleValue;

		public HandleHolderEntity()
		{
		}
	}
}
