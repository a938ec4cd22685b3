/*
 * Emits a point-list record as one polyline. The parsed points replace the contents of mf.uo, and
 * color and thickness are taken from mf.vs.wo and mf.vs.wn before AddPolyLine is called.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class PolylineRecord : PointListRecordBase
    {
        public PolylineRecord(bool b16Bits) : base(b16Bits)
        {
        }

        public void AddToDXF(MetaForm mf, byte[] arr, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
            // Nothing is emitted while mf.vs is null.
            if (mf.vs == null)
            {
                return;
            }
            mf.uo.Clear();
            mf.uo.points = new System.Collections.ArrayList();
            for (int index = 0; index < this.dkq; index++)
            {
                mf.uo.points.Add(new DXFPoint((float) this.dkr[index], (float) this.dks[index], 0f));
            }
            mf.uo.color = mf.vs.wo;
            mf.uo.thickness = mf.vs.wn;
            mf.un.AddPolyLine(mf.uo, 0);
        }
    }
}
