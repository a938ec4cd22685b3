/*
 * Holds small shared types and byte helpers used by the record readers. WorldTransform carries a
 * transform and a graphics mode. ByteValueReader decodes floats and integers from record bytes and
 * walks the flag bits of a pen record to find where later data starts. MetaHeader keeps the values
 * GetHeader fills. The readers index arr directly, so a beginIndex too close to the end throws
 * IndexOutOfRangeException.
 */
using System;
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class WorldTransform
    {
        public int GraphicsMode;
        /// <summary>
        /// Starts as the identity in the six-value affine form, so an unset transform leaves points
        /// unchanged.
        /// </summary>
        public float[] xform ={ 1f, 0f, 0f, 1f, 0f, 0f };
    }

    internal abstract class ByteValueReader
    {
        public static float GetSingleValue(byte[] arr, int beginIndex)
        {
            // Copies the four bytes into a new array and converts them with BitConverter, so the
            // value follows the machine's byte order.
            return BitConverter.ToSingle(new byte[] { arr[beginIndex], arr[beginIndex + 1], arr[beginIndex + 2], arr[beginIndex + 3] }, 0);
        }

        public static int GetInt32Value(byte[] arr, int beginIndex)
        {
            return BitConverter.ToInt32(new byte[] { arr[beginIndex], arr[beginIndex + 1], arr[beginIndex + 2], arr[beginIndex + 3] }, 0);
        }

        public static int GetInt16Value(byte[] arr, int beginIndex)
        {
            // ToInt16 gives a signed value that keeps its sign when widened to int, so bytes 0xFF,
            // 0xFF give -1, not 65535.
            return BitConverter.ToInt16(new byte[] { arr[beginIndex], arr[beginIndex + 1] }, 0);
        }

        /// <summary>
        /// Shifts flag right by cn and subtracts one before the cast. Example: flag 0x200 with cn 8
        /// gives 2, which becomes enum value 1.
        /// </summary>
        public static TypeObject GetTypeObject(int flag, byte cn)
        {
            int value = flag;
            value >>= cn;
            return (TypeObject) (value - 1);
        }

        /// <summary>
        /// Does the same shift without the subtraction. The shift is arithmetic, so a negative flag
        /// stays negative.
        /// </summary>
        public static int GetTypeObjectInt(int flag, byte cn)
        {
            int value = flag;
            value >>= cn;
            return value;
        }

        public static int SplitBrushData(byte[] arr, int cn)
        {
            // The color is read as an EmfPlus color eight bytes past cn.
            int color = MetaRecordHandlers.ReadColor(arr, EmfTypeRecords.EmfPlus, cn + 8);
            return color;
        }

        /// <summary>
        /// Returns a byte offset that starts at 20 and grows by the size of each field the flag
        /// bits in val enable. Bits 0-3, 4-7 and 8-11 form three groups, and val &gt;&gt; 12 is the
        /// fourth.
        /// </summary>
        public static int SplitPenData(byte[] arr, int val)
        {
            int lowFlags = val & 15;
            int secondFlags = GetTypeObjectInt(val & 240, 4);
            int thirdFlags = GetTypeObjectInt(val & 3840, 8);
            int highFlags = GetTypeObjectInt(val, 12);
            int offset = 20;
            // Each set bit of a group adds its own field, in the order of the bits.
            for (int bit = 1; bit < 16; bit <<= 1)
            switch (lowFlags & bit)
            {
                // In the first group, bit 0 adds 24 bytes and each other bit adds 4.
                case 1:
                    {
                        offset += 24;
                        break;
                    }
                case 2:
                    {
                        offset += 4;
                        break;
                    }
                case 4:
                    {
                        offset += 4;
                        break;
                    }
                case 8:
                    {
                        offset += 4;
                        break;
                    }
                case 3:
                    {
                        break;
                    }
            }
            for (int bit = 1; bit < 16; bit <<= 1)
            switch (secondFlags & bit)
            {
                // In the second group, every set bit adds 4 bytes.
                case 1:
                    {
                        offset += 4;
                        break;
                    }
                case 2:
                    {
                        offset += 4;
                        break;
                    }
                case 4:
                    {
                        offset += 4;
                        break;
                    }
                case 8:
                    {
                        offset += 4;
                        break;
                    }
                case 3:
                    {
                        break;
                    }
            }
            for (int bit = 1; bit < 16; bit <<= 1)
            switch (thirdFlags & bit)
            {
                // In the third group, bits 0 and 2 skip a count plus that many 4-byte items, bit 3
                // skips a count plus that many bytes, and bit 1 skips a single 4-byte field. A
                // count that would lie past the end of the array is taken as 0.
                case 1:
                    {
                        int count = 0;
                        if (arr.Length >= offset + 4)
                        {
                            count = GetInt32Value(arr, offset);
                        }
                        offset += 4;
                        offset += count * 4;
                        break;
                    }
                case 2:
                    {
                        offset += 4;
                        break;
                    }
                case 4:
                    {
                        int count = 0;
                        if (arr.Length >= offset + 4)
                        {
                            count = GetInt32Value(arr, offset);
                        }
                        offset += 4;
                        offset += count * 4;
                        break;
                    }
                case 8:
                    {
                        int count = 0;
                        if (arr.Length >= offset + 4)
                        {
                            count = GetInt32Value(arr, offset);
                        }
                        offset += 4;
                        offset += count;
                        break;
                    }
                case 3:
                    {
                        break;
                    }
            }
            // The last group acts only when val >> 12 is exactly 1, and it skips a count plus that
            // many bytes. Example: val 0x0103 gives 20 + 24 + 4 = 48 after the first group; bit 0
            // of the third group with a count of 2 at offset 48 then gives 48 + 4 + 8 = 60.
            switch (highFlags)
            {
                case 1:
                    {

                        int count = 0;
                        if (arr.Length >= offset + 4)
                        {
                            count = GetInt32Value(arr, offset);
                        }
                        offset += 4;
                        offset += count;
                        break;
                    }
            }
            
            return offset;
        }
    }

    internal class MetaHeader
    {
        public int m_numRecords;
        public Rectangle m_bounds;
        /// <summary>
        /// The value 96 is kept whenever the header does not supply a resolution.
        /// </summary>
        public int m_dpiX = 96;
        public int m_dpiY = 96;
    }
}
