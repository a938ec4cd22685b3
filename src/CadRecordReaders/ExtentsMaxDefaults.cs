/*
 * EntityBase subclass whose constructor sets fft[1] to double.MaxValue on all three axes and
 * ffu[1] to 1.0.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class ExtentsMaxDefaults : EntityBase
	{
		public ExtentsMaxDefaults()
		{
			base.fft[1] = new DPoint(1.7976931348623157E+308, 1.7976931348623157E+308, 1.7976931348623157E+308);
			base.ffu[1] = 1.0;
		}
	}
}
