/*
 * Unpacks a raw file-header buffer into 34 public 64-bit fields that other readers can query by
 * name. FillValues treats the buffer as consecutive 8-byte slots and copies slot N into the Nth
 * field, in the order the fields are declared. It keeps no other state, so calling it again
 * overwrites every field with the values from the new buffer. The caller must pass a buffer of at
 * least 272 bytes (34 slots of 8 bytes), or the last reads go past its end.
 */
using CADImport.DWG;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CadEntityReaders
{
  internal class DwgFileHeader
  {
    public long HeaderSize;
    public long FileSize;
    public long PagesMapCrcCompr;
    public long PagesMapFactor;
    public long PagesMapCrcSeed;
    public long PagesMap2Offset;
    public long PagesMap2Id;
    public long PagesMapOffset;
    public long PagesMapId;
    public long Header2Offset;
    public long PagesMapSizeCompr;
    public long PagesMapSizeSrc;
    public long PagesAmount;
    public long PagesMaxId;
    public long Unknown15;
    public long Unknown16;
    public long PagesMapCrcSrc;
    public long Unknown18;
    public long Unknown19;
    public long Unknown20;
    public long SectionsAmount;
    public long SectionsMapCrcSrc;
    public long SectionsMapSizeCompr;
    public long SectionsMap2Id;
    public long SectionsMapId;
    public long SectionsMapSizeSrc;
    public long SectionsMapCrcCompr;
    public long SectionsMapFactor;
    public long SectionsMapCrcSeed;
    public long StreamVersion;
    public long CrcSeed;
    public long CrcSeedEncoded;
    public long RandomSeed;
    public long HeaderCrc64;

    /// <summary>
    /// Reads each field with BitConverter, which uses the machine's byte order. The order of the
    /// assignments is the layout: moving one line shifts every later field onto the wrong slot.
    /// </summary>
    public void FillValues ( byte[] hdr )
    {
      // x is the slot index and 8 * x is the byte offset. For example, FileSize is slot 1 and
      // comes from bytes 8..15, while HeaderCrc64 is slot 33 and comes from bytes 264..271.
      int x = 0;
      HeaderSize = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      FileSize = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapCrcCompr = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapFactor = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapCrcSeed = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMap2Offset = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMap2Id = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapOffset = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapId = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      Header2Offset = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapSizeCompr = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapSizeSrc = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesAmount = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMaxId = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      // Slots 14, 15, 17, 18 and 19 are kept in the UnknownNN fields so that the slots after them
      // stay aligned, even though nothing shown reads them.
      Unknown15 = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      Unknown16 = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      PagesMapCrcSrc = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      Unknown18 = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      Unknown19 = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      Unknown20 = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      // Section-map values start at slot 20 (byte offset 160).
      SectionsAmount = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapCrcSrc = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapSizeCompr = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMap2Id = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapId = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapSizeSrc = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapCrcCompr = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapFactor = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      SectionsMapCrcSeed = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      StreamVersion = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      CrcSeed = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      CrcSeedEncoded = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      RandomSeed = BitConverter.ToInt64(hdr, 8 * x);
      x++;
      HeaderCrc64 = BitConverter.ToInt64(hdr, 8 * x);
    }
  }

}
