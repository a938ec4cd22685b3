/*
 * Holds the parameters of an EMF+ draw-image record (the object id and the source rectangle)
 * together with the Image built from the record's image bytes. ReadEMFPlusRecord fills the id and
 * rectangle from fixed offsets. SplitImageData stores the result of dlo or dln in the Image field,
 * and Dispose releases that image when the caller is done with it.
 */
using System.Drawing;
using CADImport;
using CADImport.Export.SimpleCADtoDXF;
using CADImport.Export.MetaExport;

namespace MetaRecordParsers
{
    internal partial class DrawImageRecord : MetaRecordBase
    {
        internal int ObjectId;
        internal GraphicsUnit PageUnit;
        internal float SourceX;
        internal float SourceY;
        internal float SourceWidth;
        internal float SourceHeight;
        internal Image Image;

        public DrawImageRecord()
        {
            // Display stays the page unit until something assigns another.
            this.PageUnit = GraphicsUnit.Display;
        }

        public void Dispose()
        {
            // Nulling the field makes a second Dispose call do nothing and keeps a disposed image
            // from being handed out again.
            if (this.Image != null)
            {
                this.Image.Dispose();
                this.Image = null;
            }
        }

        public override void ReadEMFPlusRecord(byte[] arr)
        {
            this.ObjectId = ByteValueReader.GetInt32Value(arr, 0);
            ByteValueReader.GetInt32Value(arr, 4);
            // The source rectangle is four floats starting at offset 8: X, Y, width and height, in
            // that order.
            this.SourceX = ByteValueReader.GetSingleValue(arr, 8);
            this.SourceY = ByteValueReader.GetSingleValue(arr, 12);
            this.SourceWidth = ByteValueReader.GetSingleValue(arr, 16);
            this.SourceHeight = ByteValueReader.GetSingleValue(arr, 20);
        }

        public void AddToDXF(byte[] arr, EmfTypeRecords emfTpRec)
        {
            this.ReadRecord(arr, emfTpRec);
        }

        public Image SplitImageData(byte[] arr)
        {
            // The image kind sits at offset 4. Values other than Bitmap and Metafile leave Image
            // untouched, so the method then returns whatever the field already held, possibly
            // null.
            DrawImageType imageType = (DrawImageType) ByteValueReader.GetInt32Value(arr, 4);
            switch (imageType)
            {
                case DrawImageType.Bitmap:
                {
                    this.Image = this.dlo(arr);
                    break;
                }
                case DrawImageType.Metafile:
                {
                    this.Image = this.dln(arr);
                    break;
                }
            }
            return this.Image;
        }
    }
}
