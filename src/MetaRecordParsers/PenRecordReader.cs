/*
 * Decodes a pen-creation record into a PenObject, and ReadRecord picks the WMF or EMF reader.
 * EmfPlus and unlisted types return null, so callers must check the result. Both readers fill wm
 * and wn, plus the color in wo after it has passed through DXFExport.ColorToDXF.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal abstract class PenRecordReader
    {
        public static PenObject ReadWMFRecord(byte[] arr, MetaForm mf)
        {
            PenObject pen = new PenObject();
            // WMF layout: wm at offset 0, wn at 2 and the color at 6. Id is not set.
            pen.wm = BinaryFieldReader.dkd(arr, 0);
            pen.wn = BinaryFieldReader.dkd(arr, 2);
            pen.wo = DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, 6));
            return pen;
        }

        public static PenObject ReadEMFRecord(byte[] arr, MetaForm mf)
        {
            PenObject pen = new PenObject();
            // EMF layout: Id at 0, wm at 4, wn at 8 and the color at 16. The four bytes at offset
            // 12 are not read.
            pen.Id = BinaryFieldReader.dkc(arr, 0);
            pen.wm = BinaryFieldReader.hpc(arr, 4);
            pen.wn = BinaryFieldReader.hpc(arr, 8);
            pen.wo = DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, 16));
            return pen;
        }

        public static PenObject ReadEMFPlusRecord(byte[] arr, MetaForm mf)
        {
            return null;
        }

        public static PenObject ReadRecord(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                    {
                        return PenRecordReader.ReadWMFRecord(arr, mf);
                    }
                case EmfTypeRecords.Emf:
                    {
                        return PenRecordReader.ReadEMFRecord(arr, mf);
                    }
                case EmfTypeRecords.EmfPlus:
                    {
                        return PenRecordReader.ReadEMFPlusRecord(arr, mf);
                    }
            }
            return null;
        }
    }
}
