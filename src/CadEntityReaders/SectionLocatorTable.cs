/*
 * Parses a fixed-layout locator header: 6 version chars, 7 pad bytes, a 32-bit seeker, two 16-bit
 * values and a 32-bit count. Nine-byte locator records follow from byte 25, which matches
 * LocatorsOffset. DoSection later overwrites one locator's id, position and size.
 */
using System.IO;

namespace CadEntityReaders
{
  internal class SectionLocatorTable
  {
    public const int LocatorsOffset = 25;
    private char[] versionID = new char[6];
    private char[] pad = new char[7];
    private int imageSeeker;
    private ushort unknown;
    private ushort codePage;
    private int locCount;
    internal CADImport.DWG.SectionLocatorRecord[] SectionLocators;
    private byte[] Buf;

    public SectionLocatorTable ()
    {
      SectionLocators = new CADImport.DWG.SectionLocatorRecord[6];
    }

    internal SectionLocatorTable ( int size )
    {
      SectionLocators = new CADImport.DWG.SectionLocatorRecord[size];
    }

    /// <summary>
    /// The number of records parsed is the array's length (six by default, or the size given to the
    /// constructor), not the stored locCount. Six records need bytes 25..78 of val.
    /// </summary>
    public void FillValues ( byte[] val )
    {
      int x = 0;
      Buf = val;
      int k;
      for ( k = 0; k < versionID.Length; k++ )
      {
        versionID[k] = ( char )val[k];
      }
      x += versionID.Length;
      for ( k = 0; k < pad.Length; k++ )
      {
        pad[k] = ( char )val[k + x];
      }
      x += pad.Length;

      //Fill
      imageSeeker = System.BitConverter.ToInt32(val, x);
      x += 4;
      unknown = System.BitConverter.ToUInt16(val, x);
      x += 2;
      codePage = System.BitConverter.ToUInt16(val, x);
      x += 2;
      locCount = System.BitConverter.ToInt32(val, x);
      x += 4;

      CADImport.DWG.SectionLocatorRecord loc = new CADImport.DWG.SectionLocatorRecord();
      for ( int i = 0; i < SectionLocators.Length; i++ )
      {
        loc.Parse(val, x);
        x += 9;
        SectionLocators[i] = loc;
      }
    }

    /// <summary>
    /// num indexes the array directly, so it must be less than the array's length. The size stored
    /// is the stream's full length, whatever its current position.
    /// </summary>
    public void DoSection ( byte num, MemoryStream ms, int pos )
    {
      SectionLocators[num].RecordID = num;
      SectionLocators[num].Seeker = pos;
      SectionLocators[num].Size = ( int )ms.Length;
    }
  }

}
