/*
 * Applies extended data to the CADTolerance in ffr. A 1070 value selects which variable later 1005
 * or 1040 values set, and every pair also reaches base.AddRecord.
 */
using System;

namespace CadRecordReaders
{
	using CADImport;

	internal class ToleranceReader : EntityBase
	{
		private int dimVarCode;

		private ulong dimStyleHandle;

		public ToleranceReader()
		{
            base.fft[1] = new DPoint(-93823560581120.0, -93823560581120.0, -93823560581120.0);
		}

		protected override void AddRecord(Xdata data)
		{
			CADTolerance item = base.ffr as CADTolerance;
			int num = data.fvk;
			switch (num)
			{
				case 1005:
				{
					int num1 = dimVarCode;
					if (num1 == 340)
					{
						dimStyleHandle = (ulong)data.fvl;
					}
					break;
				}
				case 1040:
				{
					int num2 = dimVarCode;
					// Negative values are stored as positive, so -0.18 becomes 0.18f.
					if (num2 == 40)
					{
						item.DimScaleOverall = (float)Math.Abs((double)data.fvl);
					}
					else if (num2 == 140)
					{
						item.Height = (float)Math.Abs((double)data.fvl);
					}
					break;
				}
				case 1070:
				{
					int num3 = dimVarCode;
					// A 1070 that arrives while 176 is selected is the color itself. It sets
					// DimlineColor and resets the selection to 0, so the next 1070 selects again.
					if (num3 == 176)
					{
						item.DimlineColor = CADConst.IntToArgb(Convert.ToInt32(data.fvl));
						dimVarCode = 0;
						break;
					}
					dimVarCode = Convert.ToInt32(data.fvl);
					break;
				}
			}
			base.AddRecord(data);
		}
	}
}
