/*
 * GroupCodeRecordBase subclass that keeps the inherited group-code record handling unchanged.
 */
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class EmptyGroupReader : GroupCodeRecordBase
    {
        public EmptyGroupReader()
        {
        }
    }
}
