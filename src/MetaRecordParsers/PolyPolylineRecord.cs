/*
 * Emits a record that holds several polylines. After parsing, the points are grouped using the
 * counts in dkm, and each group is passed to AddPolyLine on mf.un through mf.uo. Color and
 * thickness are copied from mf.vs before the final call.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class PolyPolylineRecord : PolyLineRecordBase
    {
        public PolyPolylineRecord(bool b16Bits) : base(b16Bits)
        {
        }

        public void AddToDXF(MetaForm mf, byte[] arr, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
            // With mf.vs null nothing is emitted.
            if (mf.vs == null)
            {
                return;
            }
            mf.uo.Clear();
            mf.uo.points = new System.Collections.ArrayList();
            int pointsAdded = 0;
            // A value of -1 means no group has started yet, so the first pass only loads the first
            // count and does not flush an empty list.
            int segmentLimit = -1;
            int countIndex = 0;
            int countLength = this.dkm.Length;
            for (int index = 0; index < this.dkl; index++)
            {
                if (pointsAdded > segmentLimit)
                {
                    if (segmentLimit != -1)
                    {
                        mf.un.AddPolyLine(mf.uo, 0);
                        mf.uo.points.Clear();
                    }
                    // Once dkm runs out, segmentLimit keeps its last value.
                    if (countIndex < countLength)
                    {
                        segmentLimit = this.dkm[countIndex];
                    }
                    countIndex++;
                }
                mf.uo.points.Add(new DXFPoint((float) this.dkn[index], (float) this.dko[index], 0f));
                pointsAdded++;
            }
            mf.uo.color = mf.vs.wo;
            mf.uo.thickness = mf.vs.wn;
            mf.un.AddPolyLine(mf.uo, 0);
        }
    }
}
