/*
 * DimensionBase subclass that adds no fields or behavior beyond its base.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class DimensionSubReader : DimensionBase
	{
		public DimensionSubReader()
		{
		}
	}
}
