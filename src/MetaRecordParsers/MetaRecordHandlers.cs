/*
 * Static helpers that each decode one kind of metafile record. Each switches on EmfTypeRecords
 * because WMF and EMF lay their fields out with different widths, while EmfPlus mostly yields a
 * default. The simple getters return a number or a point. GetHeader builds a MetaHeader and throws
 * on a WMF header that fails its check. GetSelectObject and DeleteObject look the record's handle
 * up in mf.vq and call mf.wb with either the stored object or a fixed BinaryFieldReader value;
 * DeleteObject then removes the handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal abstract class MetaRecordHandlers
    {
        /// <summary>
        /// Reads the record's first field. EmfPlus and unlisted types give 0.
        /// </summary>
        public static int GetTextAligment(byte[] arr, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    return BinaryFieldReader.dkd(arr, 0);
                }
                case EmfTypeRecords.Emf:
                {
                    return BinaryFieldReader.hpc(arr, 0);
                }
                case EmfTypeRecords.EmfPlus:
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same layout as GetTextAligment: the value is the record's first field, and EmfPlus or an
        /// unlisted type gives 0.
        /// </summary>
        public static int GetStretchBltMode(byte[] arr, EmfTypeRecords emfTpRec)
        {
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    return BinaryFieldReader.dkd(arr, 0);
                }
                case EmfTypeRecords.Emf:
                {
                    return BinaryFieldReader.hpc(arr, 0);
                }
                case EmfTypeRecords.EmfPlus:
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// WMF stores the pair y first, so x comes from offset 2, while EMF stores x then y at
        /// offsets 0 and 4. EmfPlus and unlisted types give Point.Empty.
        /// </summary>
        public static Point GetWindowOrgRecord(byte[] arr, EmfTypeRecords emfTpRec)
        {
            int x = 0;
            int y = 0;
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    x = BinaryFieldReader.dkd(arr, 2);
                    y = BinaryFieldReader.dkd(arr, 0);
                    return new Point(x, y);
                }
                case EmfTypeRecords.Emf:
                {
                    x = BinaryFieldReader.hpc(arr, 0);
                    y = BinaryFieldReader.hpc(arr, 4);
                    return new Point(x, y);
                }
                case EmfTypeRecords.EmfPlus:
                {
                    return Point.Empty;
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// WMF and EMF share one path. EmfPlus reads three bytes at beginIndex in blue, green, red
        /// order and ignores any fourth byte, so Color.FromArgb yields an opaque color. Example:
        /// bytes 0x10, 0x20, 0x30 give red 0x30, green 0x20 and blue 0x10. Unlisted types return 0.
        /// </summary>
        public static int ReadColor(byte[] arr, EmfTypeRecords emfTpRec, int beginIndex)
        {
            byte red;
            byte green;
            byte blue;
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    return DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, beginIndex));
                }
                case EmfTypeRecords.Emf:
                {
                    return DXFExport.ColorToDXF(BinaryFieldReader.hph(arr, beginIndex));
                }
                case EmfTypeRecords.EmfPlus:
                {
                    red = arr[beginIndex + 2];
                    green = arr[beginIndex + 1];
                    blue = arr[beginIndex];
                    return DXFExport.ColorToDXF(Color.FromArgb(red, green, blue));
                }
            }
            return 0;
        }

        /// <summary>
        /// A window extent has the same field layout as a window origin, so the origin reader is
        /// reused.
        /// </summary>
        public static Point GetWindowExtentRecord(byte[] arr, EmfTypeRecords emfTpRec)
        {
            return MetaRecordHandlers.GetWindowOrgRecord(arr, emfTpRec);
        }

        public static Rop2Mode GetRop2Mode(byte[] arr)
        {
            // The cast does not check the value, so an Int32 outside Rop2Mode still comes back as
            // that number.
            return (Rop2Mode) ByteValueReader.GetInt32Value(arr, 0);
        }

        public static MetaHeader GetHeader(byte[] arr, EmfTypeRecords emfTpRec)
        {
            // Any field not set below keeps the MetaHeader defaults: zero records and 96 on both
            // dpi axes.
            MetaHeader header = new MetaHeader();
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Emf:
                {
                    header.m_bounds = BinaryFieldReader.hpk(arr, 0);
                    // The bounds read at offset 0 are grown by one in width and in height.
                    header.m_bounds.Width += 1;
                    header.m_bounds.Height += 1;
                    long signature = BinaryFieldReader.dkc(arr, 0x20);
                    // If the value at 0x20 is not the expected constant, the header is returned
                    // with only its bounds set.
                    if (signature != 1179469088L)
                    {
                        return header;
                    }
                    header.m_numRecords = (int) BinaryFieldReader.dkc(arr, 0x2c);
                    Size devicePixels = BinaryFieldReader.hpi(arr, 0x40);
                    Size deviceMillimeters = BinaryFieldReader.hpi(arr, 0x48);
                    // Each resolution is pixels times CADConst.frd divided by millimeters. Adding
                    // 0.5 before the int cast rounds a positive result to the nearest integer, so
                    // 95.6 becomes 96.
                    header.m_dpiX = (int) ((devicePixels.Width*CADConst.frd/deviceMillimeters.Width)+0.5);
                    header.m_dpiY = (int) ((devicePixels.Height*CADConst.frd/deviceMillimeters.Height)+0.5);
                    BinaryFieldReader.hpe(arr, 0x10);
                    return header;
                }
                case EmfTypeRecords.Wmf:
                {
                    int left;
                    int top;
                    long placeableKey = BinaryFieldReader.dkc(arr, 0);
                    int headerOffset = 0;
                    // When the leading key is present, the bounds come from left, top, right and
                    // bottom at offsets 6 to 12, and both dpi values come from the field at 14.
                    // The standard header then starts at 0x16 (22 bytes) instead of at 0.
                    if (placeableKey == 0x9ac6cdd7L)
                    {
                        left = BinaryFieldReader.dkd(arr, 6);
                        top = BinaryFieldReader.dkd(arr, 8);
                        int right = BinaryFieldReader.dkd(arr, 10);
                        int bottom = BinaryFieldReader.dkd(arr, 12);
                        int unitsPerInch = BinaryFieldReader.dkd(arr, 14);
                        header.m_bounds = new Rectangle(0, 0, right-left, bottom-top);
                        header.m_dpiX = unitsPerInch;
                        header.m_dpiY = unitsPerInch;
                        headerOffset = 0x16;
                    }
                    else
                    {
                        // Without the key the bounds default to 1000 by 1000 and the dpi stays at
                        // 96.
                        header.m_bounds = new Rectangle(0, 0, 0x3e8, 0x3e8);
                    }
                    int fileType = BinaryFieldReader.dkd(arr, headerOffset);
                    int headerSize = BinaryFieldReader.dkd(arr, headerOffset + 2);
                    // Both fields must match or an exception is thrown, so a WMF that fails this
                    // check stops loading here.
                    if ((fileType != 1) || (headerSize != 9))
                    {
                        throw new System.Exception("Not a valid WMF file");
                    }
                    return header;
                }
                case EmfTypeRecords.EmfPlus:
                {
                    // EmfPlus and unlisted types get a default header.
                    return new MetaHeader();
                }
            }
            return new MetaHeader();
        }

        public static Point GetViewportExtEx(byte[] arr)
        {
            // Reads two Int32 values in the machine's byte order, x at 0 and y at 4, with no
            // switch on format.
            int x = ByteValueReader.GetInt32Value(arr, 0);
            int y = ByteValueReader.GetInt32Value(arr, 4);
            return new Point(x, y);
        }

        public static void GetSelectObject(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            long handle = 0L;
            GdiObject gdiObject;
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    handle = BinaryFieldReader.dkd(arr, 0);
                    break;
                }
                case EmfTypeRecords.Emf:
                {
                    handle = BinaryFieldReader.dkc(arr, 0);
                    break;
                }
                case EmfTypeRecords.EmfPlus:
                {
                    // EmfPlus records use handle 0, which has an effect only if 0 is a key of
                    // mf.vq.
                    handle = 0L;
                    break;
                }
            }
            // A handle found in mf.vq selects its object through the mf.wb overload for its Type.
            // A stored object of any other Type is ignored, and in either case the stock-index
            // path below is skipped.
            gdiObject = null;
            if (mf.vq.ContainsKey(handle))
            {
                gdiObject = mf.vq[handle] as GdiObject;
            }
            if (gdiObject != null)
            {
                switch(gdiObject.Type)
                {
                    case GDITypeObject.Font:
                        mf.wb(gdiObject as FontObject);
                        break;
                    case GDITypeObject.Brush:
                        mf.wb(gdiObject as BrushObject);
                        break;
                    case GDITypeObject.Pen:
                        mf.wb(gdiObject as PenObject);
                        break;
                }
                return;
            }
            // Otherwise only handles with bit 31 set are used. The low 31 bits form stockIndex,
            // and indexes above 16 are ignored, as is any handle with bit 31 clear.
            if ((handle & 2147483648L) == 2147483648L)
            {
                long stockIndex = handle & ~0x80000000L;
                if ((stockIndex <= 16L) && (stockIndex >= 0L))
                {
                    // Each index maps to one fixed BinaryFieldReader value. Indexes 9 and 15
                    // select nothing, and 10, 11 and 16 share djy, since 16 is the only value that
                    // reaches default. Example: handle 0x80000007 gives index 7 and selects djw.
                    switch (((int)stockIndex))
                    {
                        case 0:
                        {
                            mf.wb(BinaryFieldReader.djp);
                            break;
                        }
                        case 1:
                        {
                            mf.wb(BinaryFieldReader.djq);
                            break;
                        }
                        case 2:
                        {
                            mf.wb(BinaryFieldReader.djr);
                            break;
                        }
                        case 3:
                        {
                            mf.wb(BinaryFieldReader.djs);
                            break;
                        }
                        case 4:
                        {
                            mf.wb(BinaryFieldReader.djt);
                            break;
                        }
                        case 5:
                        {
                            mf.wb(BinaryFieldReader.dju);
                            break;
                        }
                        case 6:
                        {
                            mf.wb(BinaryFieldReader.djv);
                            break;
                        }
                        case 7:
                        {
                            mf.wb(BinaryFieldReader.djw);
                            break;
                        }
                        case 8:
                        {
                            mf.wb(BinaryFieldReader.djx);
                            break;
                        }
                        case 9:
                        case 15:
                        {
                            break;
                        }
                        case 10:
                        case 11:
                        {
                            mf.wb(BinaryFieldReader.djy);
                            break;
                        }
                        case 12:
                        {
                            mf.wb(BinaryFieldReader.djz);
                            break;
                        }
                        case 13:
                        {
                            mf.wb(BinaryFieldReader.dka);
                            break;
                        }
                        case 14:
                        {
                            mf.wb(BinaryFieldReader.dkb);
                            break;
                        }
                        default:
                        {
                            mf.wb(BinaryFieldReader.djy);
                            break;
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Handles not in mf.vq are ignored. For a stored font, pen or brush, mf.wb is first called
        /// with djy, djw or djp, the same values GetSelectObject uses for indexes 10, 7 and 0. The
        /// handle is then removed, so a later select of it takes the stock-index path instead.
        /// </summary>
        public static void DeleteObject(byte[] arr, MetaForm mf, EmfTypeRecords emfTpRec)
        {
            long handle = 0L;
            GdiObject gdiObject;
            EmfTypeRecords recordType = emfTpRec;
            switch (recordType)
            {
                case EmfTypeRecords.Wmf:
                {
                    handle = BinaryFieldReader.dkd(arr, 0);
                    break;
                }
                case EmfTypeRecords.Emf:
                {
                    handle = BinaryFieldReader.dkc(arr, 0);
                    break;
                }
                case EmfTypeRecords.EmfPlus:
                {
                    handle = 0L;
                    break;
                }
            }
            if (mf.vq.ContainsKey(handle))
            {
                gdiObject = mf.vq[handle] as GdiObject;
                if (gdiObject is FontObject)
                {
                    mf.wb(BinaryFieldReader.djy);
                }
                if (gdiObject is PenObject)
                {
                    mf.wb(BinaryFieldReader.djw);
                }
                if (gdiObject is BrushObject)
                {
                    mf.wb(BinaryFieldReader.djp);
                }
                mf.vq.Remove(handle);
            }
        }
    }
}
