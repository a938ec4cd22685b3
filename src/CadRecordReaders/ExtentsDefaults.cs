/*
 * EntityBase subclass whose constructor seeds fft[1] with a fixed point and ffu[1] with 1.0.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class ExtentsDefaults : EntityBase
	{
		public ExtentsDefaults()
		{
			base.fft[1] = new DPoint(-93823560581120.0, -93823560581120.0, -93823560581120.0);
			base.ffu[1] = 1.0;
		}
	}
}
