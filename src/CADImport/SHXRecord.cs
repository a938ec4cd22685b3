/*
 * Holds one font shape record: numeric identifiers, a name, byte data kept as a string, two vertex
 * collections and several double offsets and bounds. Clone builds a record whose collections are
 * new copies, and Dispose releases both collections.
 */
using System;

namespace CADImport {
    /// <summary>
    /// Class for store shape structure from SHX font.
    /// </summary>
    [Serializable()]
    public class SHXRecord : ICloneable, IDisposable {
        public ushort shapeNumber;
        public ushort defBytes;
        public string shapeName;
        public uint bytesPos;
        public string shapeBytes;

        public CADCollection<SHXVertex> shapePoly;
        public CADCollection<SHXVertex> shapePolyVert;

        public double xoff;
        public double yoff;
        public double scaleoff;
        public double firstDown;
        public double lastDown;
        public double top;
        public double bottom;
        public int start;
        
        /// <summary>
        /// Strings are shared by reference; each non-null collection is rebuilt from a ToArray
        /// copy, so adding or removing vertices on the clone leaves the original's collections
        /// unchanged, and null collections stay null.
        /// </summary>
        public object Clone() {
            SHXRecord rec = new SHXRecord();
            rec.shapeNumber = this.shapeNumber;
            rec.defBytes = this.defBytes;
            rec.shapeName = this.shapeName;
            rec.bytesPos = this.bytesPos;
            rec.shapeBytes = this.shapeBytes;
            if( this.shapePoly != null ) {
                rec.shapePoly = new CADCollection<SHXVertex>( this.shapePoly.ToArray() );
            }
            if( this.shapePolyVert != null ) {
                rec.shapePolyVert = new CADCollection<SHXVertex>( this.shapePolyVert.ToArray() );
            }
            rec.xoff = this.xoff;
            rec.yoff = this.yoff;
            rec.scaleoff = this.scaleoff;
            rec.firstDown = this.firstDown;
            rec.lastDown = this.lastDown;
            rec.top = this.top;
            rec.bottom = this.bottom;
            rec.start = this.start;
            return rec;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases both vertex collections through CADConst.DisposeObject and nulls them and the
        /// two strings; the numeric fields keep their values.
        /// </summary>
        public void Dispose() {
            shapeName = null;
            shapeBytes = null;
            CADConst.DisposeObject( shapePoly );
            CADConst.DisposeObject( shapePolyVert );
            shapePoly = null;
            shapePolyVert = null;
        }

        #endregion

    }

}
