/*
 * EntityBase subclass that gives each instance its own empty MemoryStream; PointArrayReader and
 * EmptyStreamEntity extend it.
 */
using App.CadWrappers;
using CADImport;
using System.IO;

namespace CadRecordReaders
{
    internal class ByteStreamEntity : EntityBase
    {
        private MemoryStream stream;

        public ByteStreamEntity()
        {
            stream = new MemoryStream();
        }

	}
}
