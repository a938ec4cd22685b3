/*
 * Decodes ACIS text rows in which a caret escapes the next character. A caret before a character
 * from '@' to '_' becomes a control character. Every unescaped character goes through fjb, and a
 * caret that ends the input adds nothing.
 */
using System.Text;
using CADImport;

namespace CadRecordReaders
{
    internal partial class AcisTextDecoder : HeaderBase
	{
		private string buffer = "";

		private bool converterFlag;

		public AcisTextDecoder()
		{
			converterFlag = CADConverter.hng();
		}

		public static string ACIS_Row_Decode(string encoded)
		{
            StringBuilder sb = new StringBuilder();
			bool flag = false;
			for (int i = 0; i < encoded.Length; i++)
			{
				char c = encoded[i];
                if (flag)
                {
                    flag = false;
                    // For example "^J" becomes (char)('J' - '@') = (char)10, a line feed, and "^@"
                    // becomes (char)0.
                    if (c >= '@' && c <= '_')
                    {
                        sb.Append((char)(c - '@'));
                        continue;
                    }
                    else
                    {
                        // Any other escaped character adds 'A'. An escaped space is then consumed,
                        // while anything else falls through and is handled as unescaped input, so
                        // "^^J" gives 'A' and then a line feed.
                        sb.Append('A');
                        if (c == ' ') continue;
                    }
                }
                if (c == '^')
                {
                    flag = true;
                }
                else {
                    sb.Append(fjb(c));
                }
            }
            return sb.ToString();
		}
	}
}
