/*
 * GroupCodeRecordBase subclass with text, height and angle fields. Its AddRecord override returns
 * false for every code, so none is stored.
 */
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class TextValueReader : GroupCodeRecordBase
    {
        private string text;
		private double height;
		private double angle;

        protected override bool AddRecord(int code, GroupCodeReader reader)
        {
            return false;
        }

        public TextValueReader()
        {
        }
    }
}
