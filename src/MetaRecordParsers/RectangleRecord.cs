/*
 * Reads a rectangle record into Bounds and draws it through the MetaForm. EMF supplies the bounds
 * in one read, while WMF supplies four edges that are turned into a position and a size.
 */
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class RectangleRecord : MetaRecordBase
    {
        internal Rectangle Bounds;

        public override void ReadEMFRecord(byte[] arr)
        {
            this.Bounds = BinaryFieldReader.hpk(arr, 0);
        }

        public override void ReadWMFRecord(byte[] arr)
        {
            // WMF lists the edges as bottom, right, top, left. Example: left 10, top 20, right 110
            // and bottom 70 give a 100 by 50 rectangle at (10, 20).
            int bottom = BinaryFieldReader.dkd(arr, 0);
            int right = BinaryFieldReader.dkd(arr, 2);
            int top = BinaryFieldReader.dkd(arr, 4);
            int left = BinaryFieldReader.dkd(arr, 6);
            this.Bounds = new Rectangle(left, top, right - left, bottom - top);
        }

        public void AddToDXF(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
            EmfTypeRecords recordType = emfTpRec;
            // Only EMF and WMF records are drawn, and nothing is drawn while mf.vt is null.
            if (recordType != EmfTypeRecords.Emf && recordType != EmfTypeRecords.Wmf)
            {
                return;
            }
            if (mf.vt == null)
            {
                return;
            }
            mf.uo.color = mf.vt.wl;
            mf.wb((float) this.Bounds.X, (float) this.Bounds.Y, (float) this.Bounds.Width, (float) this.Bounds.Height, true);
        }

    }
}
