/*
 * Decodes a world-transform record. Only EMF yields a WorldTransform; WMF, EmfPlus and unlisted
 * types return null, so callers must check the result.
 */
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class TransformRecordReader
    {
        public static WorldTransform ReadEMFPlusRecord(byte[] arr)
        {
            return null;
        }

        public static WorldTransform ReadWMFRecord(byte[] arr)
        {
            return null;
        }

        public static WorldTransform ReadEMFRecord(byte[] arr)
        {
            WorldTransform transform = new WorldTransform();
            // The xform array is read from offset 0 and the graphics mode from offset 0x18 (24).
            transform.xform = BinaryFieldReader.hpf(arr, 0);
            transform.GraphicsMode = BinaryFieldReader.hpc(arr, 0x18);
            return transform;
        }

        public static WorldTransform ReadRecord(byte[] arr, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    return TransformRecordReader.ReadWMFRecord(arr);
                }
                case EmfTypeRecords.Emf:
                {
                    return TransformRecordReader.ReadEMFRecord(arr);
                }
                case EmfTypeRecords.EmfPlus:
                {
                    return TransformRecordReader.ReadEMFPlusRecord(arr);
                }
            }
            return null;
        }
    }
}
