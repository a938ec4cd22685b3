/*
 * Converts a bitmap to a 4-bit indexed bitmap. Each source pixel is matched to an index in the
 * result's palette through FindIndex, and the indices are packed two per byte, with the
 * even-column pixel in the high nibble. Odd widths lose their last column so that every row holds
 * whole pairs. The packed rows are built in a managed buffer laid out with the locked stride, then
 * copied into the bitmap in one step before unlocking.
 */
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

        public static Bitmap ConvertTo4bppFormat(Bitmap image)
        {
            var Width = image.Width;
            var Height = image.Height;

            // Example: a 7-pixel-wide source gives a 6-pixel result, so a pair never carries over
            // from one row into the next.
            if (Width % 2 != 0)
                Width -= 1;

            Bitmap Result = new Bitmap(Width, Height, PixelFormat.Format4bppIndexed);
            var ImgData = Result.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, Result.PixelFormat);

            byte highIndex = 0;
            var X = 0;
            var Y = 0;
            var LocX = 0;
            var ImgStride = ImgData.Stride;
            bool HasHighIndex = false;
            // The buffer spans full rows including stride padding, so its size equals the locked
            // region and one copy fills it.
            var DataSize = (Height * ImgStride);
            var Bytes = new byte[DataSize];

            for (Y = 0; Y < Height; Y++)
            {
                for (X = 0; X < Width; X++)
                {
                    var clr = image.GetPixel(X, Y);
                    var Index = FindIndex(Result.Palette, clr);

                    // The even-column index is held until its odd neighbour is read; the pair is
                    // then written together and the flag is reset.
                    if (!HasHighIndex)
                    {
                        highIndex = Index;
                        HasHighIndex = true;
                    }
                    else
                    {
                        // Example: X=5 pairs with X=4, and both go into byte 2 of row Y as (index4
                        // << 4) + index5.
                        LocX = (X / 2);
                        Bytes[LocX + Y * ImgStride] = (byte)((highIndex << 4) + Index);
                        HasHighIndex = false;
                    }
                }
            }

            // UnlockBits has to follow the copy so that the written indices are committed to
            // Result.
            Marshal.Copy(Bytes, 0, ImgData.Scan0, DataSize);
            Result.UnlockBits(ImgData);

            return Result;
        }

        private static readonly Color White = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color Black = Color.FromArgb(255, 0, 0, 0);
    }
}
