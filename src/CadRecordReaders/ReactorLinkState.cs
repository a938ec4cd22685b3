/*
 * EntityBase subclass with a reactor handle and flag. Its constructor sets ffv[7] to -1.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class ReactorLinkState : EntityBase
	{
		internal ulong reactorHandle;

		internal bool hasReactors;

		public ReactorLinkState()
		{
			base.ffv[7] = -1;
		}
	}
}
