/*
 * A 1000 string containing ACAD_MTEXT_COLUMN starts column mode. In column mode 1005 handles go to
 * fgf and nothing reaches base.AddRecord. Any other 1000 string ends column mode and is itself
 * passed on.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal class MTextColumnReader : EntityBase
	{
		private bool isColumnData;

		public MTextColumnReader()
		{
			base.fft[1] = new DPoint(-93823560581120.0, -93823560581120.0, -93823560581120.0);
			base.ffu[4] = 1.0;
			base.ffv[13] = 1;
		}

		protected override void AddRecord(Xdata data)
		{
			if (data.fvk == 1000)
			{
				isColumnData = data.fvl.ToString().Contains("ACAD_MTEXT_COLUMN");
			}
			if (!isColumnData)
			{
				base.AddRecord(data);
				return;
			}
			if (data.fvk == 1005)
			{
				base.fgf.Add((ulong)data.fvl);
			}
		}
	}
}
