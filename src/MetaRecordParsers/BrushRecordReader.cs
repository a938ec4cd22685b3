/*
 * Turns the bytes of a brush-creation record into a BrushObject. ReadRecord picks a
 * format-specific reader from the EmfTypeRecords value. The WMF and EMF readers fill the same
 * three properties, wj, the color and wk, from different offsets. Only the EMF reader also sets
 * Id. Colors pass through DXFExport.ColorToDXF before they are stored.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal abstract class BrushRecordReader
    {
        private const byte EmfIdOffset = 0;
        private const byte EmfStyleOffset = 4;
        private const byte EmfColorOffset = 8;
        private const byte EmfHatchOffset = 12;
        private const byte WmfStyleOffset = 0;
        private const byte WmfColorOffset = 2;
        private const byte WmfHatchOffset = 6;

        public static BrushObject ReadWMFRecord(byte[] arr, MetaForm mf)
        {
            // WMF layout: wj at offset 0, the color at 2 and wk at 6. Id is not set here.
            return new BrushObject() { wj = BinaryFieldReader.dkd(arr, 0),
                wl = DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, 2)),
                wk = BinaryFieldReader.dkd(arr, 6) };
        }

        public static BrushObject ReadEMFRecord(byte[] arr, MetaForm mf)
        {
            // The EMF layout uses four-byte spacing: Id at 0, wj at 4, the color at 8 and wk at
            // 12.
            return new BrushObject() { Id = (int)BinaryFieldReader.dkc(arr, 0),
                wj = BinaryFieldReader.hpc(arr, 4), 
                wl = DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, 8)),
                wk = BinaryFieldReader.hpc(arr, 12) };
        }

        public static BrushObject ReadEMFPlusRecord(byte[] arr, MetaForm mf)
        {
            return null;
        }

        /// <summary>
        /// Callers get null both for EmfPlus and for any unlisted type, so they must check the
        /// result before using it.
        /// </summary>
        public static BrushObject ReadRecord(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                    {
                        return BrushRecordReader.ReadWMFRecord(arr, mf);
                    }
                case EmfTypeRecords.Emf:
                    {
                        return BrushRecordReader.ReadEMFRecord(arr, mf);
                    }
                case EmfTypeRecords.EmfPlus:
                    {
                        return BrushRecordReader.ReadEMFPlusRecord(arr, mf);
                    }
            }
            return null;
        }
    }
}
