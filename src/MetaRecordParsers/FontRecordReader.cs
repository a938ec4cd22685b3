/*
 * Builds a FontObject from a font record in any of the three metafile formats, and ReadRecord
 * dispatches on EmfTypeRecords, returning null for an unlisted type. WMF and EMF records carry the
 * same properties at different offsets: height, escapement, weight, the italic, underline and
 * strike-out flags, and a fixed-width face name. EMF+ records carry a float size, a style value
 * and a name whose character count is stored in the record, with two bytes per character.
 */
using System;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal class FontRecordReader
    {

        public static FontObject ReadEMFPlusRecord(byte[] arr)
        {
            FontObject font = new FontObject();
            string name = string.Empty;
            // The family name takes the number of characters given at offset 20; padding follows.
            int end = Math.Min(arr.Length, 0x18 + 2 * ByteValueReader.GetInt32Value(arr, 20));
            // Example: a count of 5 gives end = 24 + 10 = 34, so characters are read at offsets
            // 24, 26, 28, 30 and 32. A shorter array lowers end to arr.Length.
            for (int offset = 0x18; offset < end; offset += 2)
            {
                name = name + Convert.ToChar(ByteValueReader.GetInt16Value(arr, offset));
            }
            // An empty name leaves fontName at whatever value the new FontObject starts with.
            if (name != string.Empty)
            {
                font.fontName = name;
            }
            // The size is a float at offset 4 and the style an Int32 at offset 12.
            font.text_size = ByteValueReader.GetSingleValue(arr, 4);
            font.text_style = ByteValueReader.GetInt32Value(arr, 12);
            return font;
        }

        public static FontObject ReadWMFRecord(byte[] arr)
        {
            FontObject font = new FontObject();
            // Math.Abs turns a negative height into its magnitude, so the sign of the stored
            // height is not kept.
            font.text_size = Math.Abs(BinaryFieldReader.dkd(arr, 0));
            font.m_bItalic = BinaryFieldReader.dke(arr, 10) != 0;
            font.m_bUnderlined = BinaryFieldReader.dke(arr, 11) != 0;
            font.m_bStrikeout = BinaryFieldReader.dke(arr, 12) != 0;
            font.m_weight = BinaryFieldReader.dkd(arr, 8);
            font.m_escapement = BinaryFieldReader.dkd(arr, 4);
            // The face name is 0x20 bytes starting at 0x12, decoded with Encoding.Default, so the
            // text depends on the runtime's default encoding. Every occurrence of djo is then
            // removed from it.
            byte[] nameBytes = BinaryFieldReader.dkc(arr, 0x12, 0x20);
            font.fontName = System.Text.Encoding.Default.GetString(nameBytes);
            font.fontName = font.fontName.Replace(BinaryFieldReader.djo, "");
            // Only italic sets text_style here, to 2. Weight, underline and strike-out stay in
            // their own fields.
            if (font.m_bItalic)
            {
                font.text_style = 2;
            }
            return font;
        }

        public static FontObject ReadEMFRecord(byte[] arr)
        {
            FontObject font = new FontObject();
            font.Id = (int)BinaryFieldReader.dkc(arr, 0);
            // EMF places the height at 4, escapement at 0xc, weight at 0x14, the three flag bytes
            // at 0x18 to 0x1a and the name at 0x20.
            font.text_size = Math.Abs(BinaryFieldReader.hpc(arr, 4));
            font.m_bItalic = BinaryFieldReader.dke(arr, 0x18) != 0;
            font.m_bUnderlined = BinaryFieldReader.dke(arr, 0x19) != 0;
            font.m_bStrikeout = BinaryFieldReader.dke(arr, 0x1a) != 0;
            font.m_weight = BinaryFieldReader.hpc(arr, 0x14);
            font.m_escapement = BinaryFieldReader.hpc(arr, 0xc);
            font.fontName = new string(BinaryFieldReader.hpm(arr, 0x20, 0x20));
            font.fontName = font.fontName.Replace(BinaryFieldReader.djo, "");
            return font;
        }

        public static FontObject ReadRecord(byte[] arr, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    return FontRecordReader.ReadWMFRecord(arr);
                }
                case EmfTypeRecords.Emf:
                {
                    return FontRecordReader.ReadEMFRecord(arr);
                }
                case EmfTypeRecords.EmfPlus:
                {
                    return FontRecordReader.ReadEMFPlusRecord(arr);
                }
            }
            return null;
        }
    }

}
