/*
 * ExtentsDefaults subclass that inherits the fft[1] and ffu[1] defaults unchanged.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class DerivedExtentsDefaults : ExtentsDefaults
	{
		public DerivedExtentsDefaults()
		{
		}
	}
}
