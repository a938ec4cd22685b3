/*
 * Seeds text-style defaults in the constructor, including the default SHX font in ffs[3].
 * AddRecord routes extended data into the CADStyle in ffr, then passes every pair to the base
 * reader.
 */
using CADImport;
using System;
using System.Drawing;

namespace CadRecordReaders
{
	internal class TextStyleReader : StyleBase
	{
		public TextStyleReader()
		{
			base.ffs[2] = CADConst.fri;
			base.ffs[3] = FontsParameters.sDefaultSHXFont;
			base.ffu[1] = 1.0;
			base.ffu[2] = 2.5;
		}

		protected override void AddRecord(Xdata data)
		{
			CADStyle item = base.ffr as CADStyle;
			switch (data.fvk)
			{
				case 1000:
					{
						// The trimmed string becomes FontName, and ffs[3] is cleared to an empty
						// string in place of the default SHX font name.
						item.FontName = ((string)data.fvl).Trim();
						base.ffs[3] = string.Empty;
						break;
					}
				case 1071:
				{
					uint num = (uint)((int)data.fvl);
					// Bit 0x01000000 adds Italic and bit 0x02000000 adds Bold, so 0x03000000 sets
					// both and other bits are ignored.
					if ((num & 16777216) != 0)
					{
						item.FontStyle = item.FontStyle | FontStyle.Italic;
					}
					if ((num & 33554432) != 0)
					{
						item.FontStyle = item.FontStyle | FontStyle.Bold;
					}
					break;
				}
			}
			base.AddRecord(data);
		}
	}
}
