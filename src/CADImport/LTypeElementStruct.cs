/*
 * Holds one pattern element's settings (dash, scale, rotation, offsets, text, shape number and a
 * CADStyle reference), and can be copied or have its style reference cleared.
 */
using System;

namespace CADImport
{
    [Serializable]
    public class LTypeElementStruct : IDisposable, ICloneable
    {
        public CADStyle Style;
        public ulong StyleHandle;
        public Byte ComplexType;
        public double Dash;
        public double Scale;
        public double Rotation;
        public double XOffset;
        public double YOffset;
        public string Text;
        public UInt16 ShapeNumber;

        public LTypeElementStruct(double scale)
        {
            ComplexType = 0;
            Dash = 0;
            Scale = 1;
            // Scale stays 1 unless the argument is positive, so passing 0 or -2 both give 1.
            if (scale > 0) Scale = scale;
            Rotation = 0;
            XOffset = 0;
            YOffset = 0;
            Text = string.Empty;
            ShapeNumber = 0;
            Style = null;
        }
        public object Clone()
        {
            // Built with scale 1, then the fields below overwrite the constructor's defaults.
            LTypeElementStruct copy = new LTypeElementStruct(1);
            copy.ComplexType = ComplexType;
            copy.Dash = this.Dash;
            copy.Scale = this.Scale;
            copy.Rotation = this.Rotation;
            copy.XOffset = this.XOffset;
            copy.YOffset = this.YOffset;
            copy.Text = Text;
            copy.ShapeNumber = ShapeNumber;
            // Style is copied by reference, so the clone and the source share one CADStyle object.
            copy.Style = Style;
            return copy;
        }

        public void Dispose()
        {
            // Only this reference is cleared; the CADStyle object itself is not disposed here.
            Style = null;
        }

    }
}
