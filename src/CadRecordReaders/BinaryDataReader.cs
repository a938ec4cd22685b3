/*
 * EntityBase subclass holding a ulong handle and a byte list that starts empty.
 */
using System.Collections.Generic;
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
	internal class BinaryDataReader : EntityBase
	{
		private ulong dataHandle;

		private List<byte> dataBytes = new List<byte>();

		public BinaryDataReader()
		{
		}
	}
}
