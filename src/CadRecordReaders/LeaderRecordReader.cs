/*
 * Applies extended data pairs to the CADLeader held in ffr. A 1070 value names the variable that
 * later 1005 and 1040 values apply to. Every pair is then also passed to base.AddRecord.
 */
using System;
using CADImport;

#pragma warning disable 642

namespace CadRecordReaders
{
    class LeaderRecordReader: XdataEntityBase
    {
        private int dimVarCode;
        private ulong arrowBlockHandle;

        public LeaderRecordReader()
        {
            ffv[11] = 1;
        }

        protected override void AddRecord(Xdata data)
        {
            var alC = (CADLeader) ffr;
            var lC = data.fvk;
            switch (lC)
            {
                // Every 1005 value is stored in ggy as a string. It is also kept in
                // arrowBlockHandle when the selected variable is 341.
                case 1005:
                    alC.ggy = data.fvl.ToString();
                    var aC = dimVarCode;
                    if (aC == 341)
                    {
                        arrowBlockHandle = (ulong) data.fvl;
                    }
                    break;
                case 1040:
                    switch (dimVarCode)
                    {
                        case 40:
                            // Math.Abs stores negative values as positive, so -2.5 becomes 2.5f.
                            alC.ArrowScale = (float) Math.Abs((double) data.fvl);
                            break;
                        case 41:
                            alC.ArrowSize = (float) Math.Abs((double) data.fvl);
                            break;
                    }
                    break;
                case 1070:
                    // The selection stays until the next 1070, so 1070→40 followed by two 1040
                    // pairs sets ArrowScale twice.
                    dimVarCode = Convert.ToInt32(data.fvl);
                    break;
            }
            base.AddRecord(data);
        }
    }
}
