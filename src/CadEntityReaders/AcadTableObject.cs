/*
 * Serializable proxy-data subtype that only keeps one private 64-bit handle.
 */
using System;

namespace CadEntityReaders
{
  [Serializable]
  internal class AcadTableObject : ProxyDataBase
  {
    private UInt64 handle;
  }
}
