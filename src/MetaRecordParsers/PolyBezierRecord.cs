/*
 * Parses an EMF record made of a point count, a coordinate array and one type byte per point, then
 * replays it through the MetaForm as lines and cubic Bezier segments. ReadEMFRecord fills the
 * parallel xCoords, yCoords and pointTypes arrays. AddToDXF walks those arrays and keeps a current
 * point in record units that each segment starts from. The 16-bit flag set in the constructor
 * decides whether each point takes 4 or 8 bytes.
 */
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal partial class PolyBezierRecord : MetaRecordBase
    {
        /// <summary>
        /// The number of points actually read, which is never more than the record can hold.
        /// </summary>
        int pointCount;
        int[] xCoords;
        int[] yCoords;
        byte[] pointTypes;
        bool is16Bits;
        
        public PolyBezierRecord(bool b16Bits)
        {
            is16Bits = b16Bits;
        }

        public override void ReadEMFRecord(byte[] arr)
        {
            long count = BinaryFieldReader.dkc(arr, 16);
            int pointSize = is16Bits ? 4 : 8;
            // Each point takes pointSize coordinate bytes plus one type byte after the 20-byte
            // prefix, so the count is capped to what the array can contain. Example: 47 bytes with
            // 16-bit points give (47 - 20) / 5 = 5 points.
            long maxCount = arr.Length > 20 ? (arr.Length - 20) / (pointSize + 1) : 0;
            if (count < 0)
            {
                count = 0;
            }
            if (count > maxCount)
            {
                count = maxCount;
            }
            this.pointCount = (int)count;
            this.xCoords = new int[this.pointCount];
            this.yCoords = new int[this.pointCount];
            this.pointTypes = new byte[this.pointCount];
            // Coordinates start at offset 20, and the loop leaves offset just past them, where the
            // type bytes begin.
            int offset = 20;
            for (int index = 0; index < this.pointCount; index++)
            {
                int value;
                if (is16Bits)
                {
                    value = BinaryFieldReader.dkd(arr, offset);
                    this.xCoords[index] = value;
                    this.yCoords[index] = BinaryFieldReader.dkd(arr, offset + 2);
                offset = offset + 4;
                }
                else
                {
                    value = BinaryFieldReader.hpc(arr, offset);
                    this.xCoords[index] = value;
                    this.yCoords[index] = BinaryFieldReader.hpc(arr, offset + 4);
                    offset = offset + 8;
                }
            }
            // The type bytes follow the last coordinate, one byte per point.
            this.pointTypes = BinaryFieldReader.dkc(arr, offset, this.pointCount);
        }

        public void AddToDXF(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
            int currentX = 0;
            int currentY = 0;
            for (int index = 0; index < this.pointCount; index++)
            {
                // Bit 0 marks a closed figure and is masked off to leave the segment kind. For
                // example, 0x05 gives closeFigure true and pointType 4.
                bool closeFigure = (this.pointTypes[index] & 1) == 1;
                int pointType = this.pointTypes[index] & -2;
                int x = this.xCoords[index];
                int y = this.yCoords[index];
                int x1;
                int y1;
                int x2;
                int y2;
                int x3;
                int y3;

                // Kind 6 only moves the current point, kind 2 draws a line from it, and kind 4
                // starts a three-point Bezier. Any other kind is skipped.
                switch (pointType)
                {
                    case 6:
                        {
                            currentX = x;
                            currentY = y;
                            break;
                        }
                    case 2:
                        {
                            // The line starts at the current point. When the close bit is set the
                            // current point is not advanced, so the next segment still starts from
                            // the earlier point.
                            mf.wb(new PointF((float) mf.wb(currentX), (float) mf.wc(currentY)), new PointF((float) mf.wb(x), (float) mf.wc(y)));
                            if (!closeFigure)
                            {
                                currentX = x;
                                currentY = y;
                            }
                            break;
                        }
                    case 4:
                        {
                            // A Bezier needs this point and the two after it. With fewer points
                            // left the segment is dropped, and the remaining points are handled
                            // one at a time by the loop.
                            if (index + 2 >= this.pointCount)
                            {
                                break;
                            }
                            x1 = mf.wb(x);
                            y1 = mf.wc(y);
                            x2 = mf.wb(this.xCoords[index + 1]);
                            y2 = mf.wc(this.yCoords[index + 1]);
                            // A close bit on either of the following points also applies to the
                            // whole segment.
                            closeFigure |= (this.pointTypes[index + 1] & 1) == 1;
                            x3 = mf.wb(this.xCoords[index + 2]);
                            y3 = mf.wc(this.yCoords[index + 2]);
                            closeFigure |= (this.pointTypes[index + 2] & 1) == 1;
                            // The current point is converted here in the same way as the other
                            // three, because it is kept in raw record units.
                            CADImport.Export.SimpleCADtoDXF.DXFPoint[] bezierPoints = new CADImport.Export.SimpleCADtoDXF.DXFPoint[4] { new CADImport.Export.SimpleCADtoDXF.DXFPoint((float)mf.wb(currentX), (float)mf.wc(currentY), 0f), new CADImport.Export.SimpleCADtoDXF.DXFPoint((float)x1, (float)y1, 0f), new CADImport.Export.SimpleCADtoDXF.DXFPoint((float)x2, (float)y2, 0f), new CADImport.Export.SimpleCADtoDXF.DXFPoint((float)x3, (float)y3, 0f) };
                            this.dmb(mf, bezierPoints);
                            if (!closeFigure)
                            {
                                currentX = this.xCoords[index + 2];
                                currentY = this.yCoords[index + 2];
                            }
                            // Together with the loop increment, this moves past the two extra
                            // points the segment consumed.
                            index += 2;
                            break;
                        }
                }
            }
        }
    }
}
