/*
 * Reads viewport extended data only when the CADViewPort's gly equals CADConst.frz. In that case
 * 1003 handles go to FrozenLayers, 1010, 1020 and 1030 values to fii, and 1040 values to fih.
 * Every pair, matched or not, then reaches base.AddRecord.
 */
namespace CadRecordReaders
{
	using CADImport;

	internal partial class ViewPortFrozenLayerReader : EntityBase
	{
		private int pointCoordIndex;

		private int realValueIndex;

		public ViewPortFrozenLayerReader()
		{
			ffv[8] = 1;
			ffv[9] = 1;
			fft[6].Z = 1.0;
		}

		protected override void AddRecord(Xdata data)
		{
			CADViewPort item = (CADViewPort)(CADObject)ffr;
			if (item.gly == CADConst.frz)
			{
				int num = data.fvk;
				switch (num)
				{
					case 1003:
					{
						item.FrozenLayers.Add((ulong)data.fvl);
						break;
					}
					case 1010:
					case 1020:
					case 1030:
					{
						fii((double)data.fvl);
						break;
					}
					case 1040:
					{
						fih((double)data.fvl);
						break;
					}
				}
			}
			base.AddRecord(data);
		}
	}
}
