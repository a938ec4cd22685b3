/*
 * Turns a point-list record into a hatch with a single boundary. After parsing, the points become
 * one ring in mf.uo, which is cleared and refilled on every call, and the result is passed to
 * AddHatch on mf.un.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class HatchRecord : PointListRecordBase
    {
        public HatchRecord(bool b16Bits) : base(b16Bits)
        {
        }

        public void AddToDXF(MetaForm mf, byte[] arr, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
            // With mf.vt null nothing is emitted and the parsed points are discarded.
            if (mf.vt == null)
            {
                return;
            }
            mf.uo.Clear();
            mf.uo.points = new System.Collections.ArrayList();
            // All points go into the one inner list at index 0, which matches the count of 1 set
            // below.
            mf.uo.points.Add(new System.Collections.ArrayList());
            for (int index = 0; index < this.dkq; index++)
            {
                ((System.Collections.ArrayList)mf.uo.points[0]).Add(new DXFPoint((float) this.dkr[index], (float) this.dks[index], 0f));
            }
            mf.uo.count = 1;
            mf.hmm(mf.vt.wk);
            mf.uo.color = mf.vt.wl;
            mf.uo.selfType = 0;
            mf.un.AddHatch(mf.uo);
        }
    }
}
