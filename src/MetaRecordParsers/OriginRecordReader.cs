/*
 * Reads a point-valued origin from a WMF or EMF record, and ReadRecord chooses the layout. EmfPlus
 * and unlisted types give Point.Empty. The layouts match those in ExtentRecordReader and
 * GetWindowOrgRecord.
 */
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal abstract class OriginRecordReader
    {
        public static Point ReadWMFRecord(byte[] arr)
        {
            // WMF puts y first, so x is read from offset 2 and y from offset 0.
            int x = BinaryFieldReader.dkd(arr, 2);
            int y = BinaryFieldReader.dkd(arr, 0);
            return new Point(x, y);
        }

        public static Point ReadEMFRecord(byte[] arr)
        {
            // EMF holds x then y as four-byte fields at offsets 0 and 4.
            int x = BinaryFieldReader.hpc(arr, 0);
            int y = BinaryFieldReader.hpc(arr, 4);
            return new Point(x, y);
        }

        public static Point ReadEMFPlusRecord(byte[] arr)
        {
            return Point.Empty;
        }

        public static Point ReadRecord(byte[] arr, EmfTypeRecords emfTpRec)
        {
            // Point.Empty is returned for any type that no case handles.
            Point point = Point.Empty;
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    point = OriginRecordReader.ReadWMFRecord(arr);
                    break;
                }
                case EmfTypeRecords.Emf:
                {
                    point = OriginRecordReader.ReadEMFRecord(arr);
                    break;
                }
                case EmfTypeRecords.EmfPlus:
                {
                    point = OriginRecordReader.ReadEMFPlusRecord(arr);
                    break;
                }
            }
            return point;
        }
    }
}
