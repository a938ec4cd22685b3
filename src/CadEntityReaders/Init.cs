/*
 * Reads a multiline style object's fields, in stream order, into a CADMLineStyle, collecting each
 * element's line value into a local list alongside the style's own entries. Small serializable
 * record classes follow, each carrying one private field or none.
 */
namespace CadEntityReaders;

using System;
using CADImport;

[Serializable]
partial class MLineStyleReader : ItemizedLabelObject
{
    protected override void ReadItems(DwgReaderBase reader)
    {
        // If Entity is not a CADMLineStyle, nothing is read and the reader's pointer stays where
        // it was.
        var mls = Entity as CADMLineStyle;

        if (mls != null)
        {
            mls.Name = reader.ReadText(this, ref reader.pointer);

            // This second text and the two ReadBD values below are read only to move the pointer
            // past them.
            reader.ReadText(this, ref reader.pointer);

            mls.Flags = ToShort(reader.ReadBS(ref reader.pointer));
            mls.Color = reader.ReadCMC(this, ref reader.pointer);

            reader.ReadBD(ref reader.pointer);

            reader.ReadBD(ref reader.pointer);

            // The element count is read once when the loop starts and then counted down; a count
            // of zero skips the loop.
            for (var i = reader.ReadRC(ref reader.pointer); i > 0; i--)
            {
                var offset = reader.ReadBD(ref reader.pointer);

                var color = reader.ReadCMC(this, ref reader.pointer);

                this.lines.Add((int)reader.ReadBS(ref reader.pointer));

                mls.NewEntry(offset, color, null, (byte)this.Version);
            }

            // For every version except ACR2004, both the collected line values and the style's
            // entries are reversed, so the two lists keep the same order.
            if (this.Version != DWGVersion.ACR2004)
            {
                this.lines.Reverse();

                mls.Invert();
            }
        }
    }

    private CADCollection<int> lines = new ();
}

[Serializable]
class HandleRecord : ProxyEntity
{
    private ulong handle;
}

[Serializable]
class EmptyRecord : ProxyNamedEntity
{
}

[Serializable]
class ExtendedHandleRecord : CadObject
{
    private ulong handle;
}

[Serializable]
class FlagRecord : CadObject
{
    private bool flag;
}
