/*
 * Serializable object type that adds no members of its own to its base class.
 */
using System;

namespace CadEntityReaders
{
  [Serializable]
  internal class SortEntsTableObject2 : CadObject
  {
  }
}
