namespace CadBitmapTools
{
    using System.Drawing;
    using System.Drawing.Imaging;

    internal partial class BitmapConverter
    {
        /// <summary>
        /// The index of the palette entry nearest to the colour (the smallest sum of squared red,
        /// green and blue differences); the first of equal entries wins.
        /// </summary>
        private static byte FindIndex(ColorPalette palette, Color color)
        {
            int best = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < palette.Entries.Length; i++)
            {
                Color entry = palette.Entries[i];
                int r = entry.R - color.R, g = entry.G - color.G, b = entry.B - color.B;
                int distance = r * r + g * g + b * b;
                if (distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            return (byte)best;
        }
    }
}
