/*
 * EntityBase subclass holding counters, an associative flag, a CAD2DBoundaryList and a pending
 * edge index.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class HatchBoundaryReader : EntityBase
	{
		private const int EdgeIndexNone = -1;

		private const int EdgeIndexUnset = -2;

		/// <summary>
		/// Starts at EdgeIndexUnset (-2), which is distinct from EdgeIndexNone (-1).
		/// </summary>
		internal int pendingEdgeIndex = -2;

		internal int boundaryPathCount;

		internal int edgeCount;

		internal int sourceCount;

		internal bool isAssociative;

		internal CAD2DBoundaryList boundaryList;

		public HatchBoundaryReader()
		{
		}
	}
}
