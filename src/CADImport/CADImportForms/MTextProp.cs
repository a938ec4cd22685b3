/*
 * Bundles a font, its name and a color as both an integer and a Color into one value.
 */
using System.Drawing;

namespace CADImport.CADImportForms
{
    internal struct MTextProp
    {
        public Font font;
        public string fontName;
        public int intColor;
        public Color color;
        public MTextProp(string name, Font fnt, int intCol, Color col)
        {
            fontName = name;
            // Cloning gives the struct its own Font, so disposing the caller's font leaves this
            // one usable.
            font = (Font)fnt.Clone();
            intColor = intCol;
            color = col;
        }
    }
}
