/*
 * Proxy entity that reacts to extended-data codes before its base class handles them: 1005 stores
 * a referenced handle, 1040 doubles go to UpdateTable under the current cVal, and 1070 integers
 * either set cVal or are stored as the flag.
 */
using CADImport.DWG;
using System;
using System.Security;
using System.Windows.Forms;

namespace CadEntityReaders
{
  [Serializable]
  internal partial class RecordCodeReader : ProxyEntity
  {
    private UInt64 handle = 0;
    private UInt64 referencedHandle = 0;
    private int flagValue = 0;
    private double firstValue;
    private double secondValue;

    /// <summary>
    /// cVal carries state from one call to the next. Example: a 1070 with value 176 sets cVal to
    /// 176; the next 1070 with value 5 stores flagValue = 5 and resets cVal to 0. The base class
    /// always gets the updated cVal.
    /// </summary>
    protected override void AddRecord ( int code, object data, ref int cVal )
    {
      switch ( code )
      {
        case 1005:
          referencedHandle = ( UInt64 )data;
          break;
        case 1040:
          UpdateTable(cVal, ( double )data);
          break;
        case 1070:
          switch ( cVal )
          {
            case 176:
              flagValue = Convert.ToInt32(data);
              cVal = 0;
              break;
            default:
              cVal = Convert.ToInt32(data);
              break;
          }
          break;
      }
      base.AddRecord(code, data, ref cVal);
    }
  }
}
