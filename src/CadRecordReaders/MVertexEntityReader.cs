/*
 * EntityBase subclass holding an MVertex and a ulong handle, both left at their defaults.
 */
using CADImport;

namespace CadRecordReaders
{
	internal class MVertexEntityReader : EntityBase
	{
		private MVertex vertex;

		private ulong vertexHandle;

		public MVertexEntityReader()
		{
		}
	}
}
