namespace CadBitmapTools
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    internal partial class BitmapConverter
    {
        private static Hashtable regexs;
        private static ColorPalette palette;

        /// <summary>
        /// Packs two pixels into each byte, the first in the high nibble. An odd width loses its
        /// last column; for example a width of 7 becomes 6.
        /// </summary>
        public static Bitmap ConvertTo4bppFormat(Bitmap image)
        {
            var Width = image.Width;
            var Height = image.Height;

            if (Width % 2 != 0)
                Width -= 1;

            Bitmap Img2 = new Bitmap(Width, Height, PixelFormat.Format4bppIndexed);
            var ImgData = Img2.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, Img2.PixelFormat);

            byte cc = 0;
            var X = 0;
            var Y = 0;
            var LocX = 0;
            var ImgStride = ImgData.Stride;
            bool First = false;
            // The stride is used so that each row starts at its own padded offset.
            var DataSize = (Height * ImgStride);
            var Arr = new byte[DataSize];

            for (Y = 0; Y < Height; Y++)
            {
                for (X = 0; X < Width; X++)
                {
                    var clr = image.GetPixel(X, Y);
                    var Index = FindIndex(Img2.Palette, clr);

                    // Pixels are paired along each row. This works because the width is even, so
                    // no pair crosses into the next row.
                    if (!First)
                    {
                        cc = Index;
                        First = true;
                    }
                    else
                    {
                        LocX = (X / 2);
                        // A first index of 3 and a second of 10 give 0x3A.
                        Arr[LocX + Y * ImgStride] = (byte)((cc << 4) + Index);
                        First = false;
                    }
                }
            }

            Marshal.Copy(Arr, 0, ImgData.Scan0, DataSize);
            Img2.UnlockBits(ImgData);

            return Img2;
        }

        private static readonly Color White = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color Black = Color.FromArgb(255, 0, 0, 0);
    }
}
