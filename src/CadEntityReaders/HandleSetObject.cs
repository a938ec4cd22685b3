/*
 * Serializable object type that only keeps a private collection of 64-bit handles.
 */
using CADImport;
using System;

namespace CadEntityReaders
{
  [Serializable]
  internal class HandleSetObject : CadObject
  {
    private CADCollection<UInt64> handles = new CADCollection<UInt64>();
  }
}
