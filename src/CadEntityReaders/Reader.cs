/*
 * Turns entity records from a DWG memory stream into CAD entities. NewObject maps a record kind to
 * a reader class and a matching entity, and each reader's ReadData pulls that entity's fields from
 * the shared stream, with optional fields gated by Opts bits. GetOwner overrides decide where
 * entities go: a block header becomes OwnerEntity and is filed under Blocks; block ends and
 * polyline sequence ends hand their owner to Converter.Loads; attributes and vertices attach to
 * CurrentEntity. Because every read advances the same stream, each reader must consume exactly the
 * fields present, or every later record is misread.
 */
namespace CadEntityReaders;

using System;
using System.Collections.Generic;
using System.IO;
using CADImport;
using CADImport.DWG;

partial class DwgEntityReader : DwgReaderBase
{
    /// <summary>
    /// Set by BlockReader.GetOwner and read by the base GetOwner, so later entities are owned by
    /// that block; when it is null they go to the Entities section.
    /// </summary>
    internal CADEntity OwnerEntity;
    /// <summary>
    /// Written only by the base GetOwner. VertexReader, AttribReader and SeqendReader read it to
    /// find the preceding polyline or insert.
    /// </summary>
    internal CADEntity CurrentEntity;

    private int blEnd;
    private int entEnd;
    private int blocks;

    private HandleTableSet fHeader;
    private BinaryReader fileReader;
    private List<int> names = new List<int>();
    private List<string> bnames = new List<string>();

    /// <summary>
    /// Little-endian 16-bit read: bytes 0x34 then 0x12 give 0x1234.
    /// </summary>
    public ushort ReadUShort(MemoryStream ms) => (ushort)(ms.ReadByte() + ms.ReadByte() * 256);
    public double ReadDouble() => fileReader.ReadDouble();
    /// <summary>
    /// Radians to degrees: a stored value of π/2 returns 90.
    /// </summary>
    public double ReadAngle() => ReadDouble() * 180 / Math.PI;
    /// <summary>
    /// True for any version ordered below DXF14; DimensionReader uses it to clear Opts bit 0x01.
    /// </summary>
    public bool OldVersion() => Version < DWGVersion.DXF14;

    public object NewObject(byte kind)
    {
        object obj = null;

        // Both tables are indexed by record kind and hold 24 slots (0 to 23); a null slot marks a
        // kind with no reader or no entity.
        var objClass =
        new Type[]
        {
            null,
            typeof(LineReader),//1
            typeof(PointReader),//2
            typeof(CircleReader),//3
            null,
            null,
            null,
            typeof(TextReader),//7
            typeof(ArcReader),//8
            null,
            null,
            typeof(SolidReader),//11
            typeof(BlockReader),//12
            typeof(BlockEndReader),//13
            typeof(InsertReader),//14
            typeof(AttdefReader),//15
            typeof(AttribReader),//16
            typeof(SeqendReader),//17
            null,
            typeof(PolyLineReader),//19
            typeof(VertexReader),//20
            null,
            typeof(Face3dReader),//22
            typeof(DimensionReader)//23
        };

        var entClass =
        new Type[]
        {
            null, typeof(CADLine), typeof(CADPoint), typeof(CADCircle),//3
            null, null, null, typeof(CADText),//7
            typeof(CADArc), null, null,
            typeof(CADSolid), typeof(CADBlock), null,
            typeof(CADInsert),//14
            typeof(CADAttdef),//15
            typeof(CADAttrib),//16
            typeof(CADSeqend), null,
            typeof(CADPolyLine),//19
            typeof(CADVertex), null,
            typeof(CAD3dFace),//22
            typeof(CADDimension)//23
        };

        // Because kind is a byte, only the upper bound needs a check. Kind 13 gets a
        // BlockEndReader but no entity, since entClass[13] is null; kind 4 returns null.
        if (kind <= 23 && objClass[kind] != null)
        {
            obj = Activator.CreateInstance(objClass[kind]);

            if (entClass[kind] != null)
                ((EntityReaderBase)obj).Entity = (CADEntity)Activator.CreateInstance(entClass[kind]);

            // OnCreate runs only when an entity was actually attached to the reader.
            if (((EntityReaderBase)obj).Entity != null)
                converter.OnCreate(((EntityReaderBase)obj).Entity);
        }
        return obj;
    }

    public string NextBlockName()
    {
        // The block's position comes from the difference between blocks and fHeader.Blocks, is
        // located in names, and the matching bnames entry is returned. A position missing from
        // names makes IndexOf return -1, which the list indexer rejects with an exception.
        var bpos = blocks - fHeader.Blocks;
        return bnames[names.IndexOf(bpos)];
    }

    public void FindBlock(CADInsert ins)
    {
        string bname;
        // Reads the two-byte block index at the current stream position, so callers must call this
        // exactly where the index sits: InsertReader before the insertion point, DimensionReader
        // before its 40-byte skip.
        var bid = ReadUShort(fStream);

        // An index past the end of bnames leaves the name empty, so no block is loaded, but the
        // converter is still assigned.
        if (bid < bnames.Count)
            bname = bnames[bid];
        else
            bname = "";

        if (bname != "")
            ins.Block = ins.loadBlock(Converter, bname);

        ins.converter = Converter;
    }

    public DwgEntityReader(CADConverter conv, MemoryStream fStream, DWGVersion ver) : base(conv)
    {
        this.converter = conv;
        this.fStream = fStream;
        this.Version = ver;
        this.fileReader = new BinaryReader(fStream);

        // Any exception from the header or section-directory reads is caught, so the constructor
        // returns even if those reads stopped partway.
        try
        {
            readFileHeader();
            readSectionDir();
        }
        catch (Exception)
        {
        }
    }
}

internal partial class EntityReaderBase
{
    private CADEntity curEnt;
    private DwgEntityReader curReader;

    private double curZ = 0;
    private ushort curOpts = 0;
    private Byte curFlag;
    /// <summary>
    /// Set to true by BlockReader.GetOwner and PolyLineReader.ReadData; false otherwise.
    /// </summary>
    private bool delay = false;

    public Double Elevation
    {
        get { return this.curZ; }
        set { this.curZ = value; }
    }

    public UInt16 Opts
    {
        get { return this.curOpts; }
        set { this.curOpts = value; }
    }

    public Byte Flag
    {
        get { return this.curFlag; }
        set { this.curFlag = value; }
    }

    public Boolean Delay
    {
        get { return this.delay; }
        set { this.delay = value; }
    }

    /// <summary>
    /// Records this entity as CurrentEntity before choosing an owner, so a following vertex or
    /// attribute can find it. Falls back to the Entities section when no block is open.
    /// </summary>
    public virtual CADEntity GetOwner()
    {
        Reader.CurrentEntity = Entity;
        var ent = Reader.OwnerEntity;

        if (ent == null)
            ent = Reader.Converter.GetSection(FaceModule.ConvSection.Entities);

        return ent;
    }

    public virtual void ReadData()
    {
    }

    /// <summary>
    /// Extended data is skipped: a two-byte length is read, then Position moves past that many
    /// bytes (a length of 12 skips 12 bytes after the length field).
    /// </summary>
    public virtual void ReadXData()
    {
        int Size = Reader.ReadUShort(Reader.fStream);
        Reader.fStream.Position += Size;
    }
}

class LineReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Line = (CADLine)Entity;

        // Before DXF13, Flag bit 4 is forced on, so both points are read with ReadPoint(false).
        if (Reader.Version < DWGVersion.DXF13)
            Flag |= 4;

        Line.Point = ReadPoint(0 == (Flag & 4));
        Line.Point1 = ReadPoint(0 == (Flag & 4));

        // Opts bit 0x01 means an extrusion vector follows the points.
        if (0 != (Opts & 1))
            Line.Extrusion = ReadPoint(true);
    }
}

/// <summary>
/// Header values read for the entity reader; DwgEntityReader uses Blocks through fHeader to work
/// out block-name positions.
/// </summary>
class HandleTableSet
{
    private int entEnd;
    private int blocks;
    private int unused1;
    private int unused2;
    private int blockEnd;

    internal DWG12Table headerTableA;
    internal DWG12Table headerTableB;
    internal DWG12Table headerTableC;
    internal DWG12Table headerTableD;
    internal DWG12Table headerTableE;

    public HandleTableSet()
    {
        headerTableA = new DWG12Table();
        headerTableB = new DWG12Table();
        headerTableC = new DWG12Table();
        headerTableD = new DWG12Table();
        headerTableE = new DWG12Table();
    }

    public int EntEnd { get { return this.entEnd; } set { this.entEnd = value; } }
    public int Blocks { get { return this.blocks; } set { this.blocks = value; } }
    public int Unused1 { get { return this.unused1; } set { this.unused1 = value; } }
    public int Unused2 { get { return this.unused2; } set { this.unused2 = value; } }
    public int BlockEnd { get { return this.blockEnd; } set { this.blockEnd = value; } }
}

class DimStyleRecord
{
    private byte flag;
    private string name;
    private byte count;

    /// <summary>
    /// Thirteen slots are allocated up front, whatever Count later holds.
    /// </summary>
    internal double[] values;

    public DimStyleRecord()
    {
        values = new double[13];
    }

    public Byte Flag
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public Byte Count
    {
        get { return this.count; }
        set { this.count = value; }
    }
}

class LayerRecord
{
    private byte flag;
    private string name;
    private ushort used;
    private short color;
    private short style;

    public Byte Flag
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public UInt16 Used
    {
        get { return this.used; }
        set { this.used = value; }
    }

    public Int16 Color
    {
        get { return this.color; }
        set { this.color = value; }
    }

    public Int16 Style
    {
        get { return this.style; }
        set { this.style = value; }
    }
}

class PointReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Point = (CADPoint)Entity;

        Point.Point = ReadPoint(0 == (Flag & 4));

        if (0 != (Opts & 1))
            Point.Extrusion = ReadPoint(true);
    }
}

class CircleReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Circle = (CADCircle)Entity;

        // The centre is always read with ReadPoint(false), unlike Line and Point, which depend on
        // Flag bit 4.
        Circle.Point = ReadPoint(false);
        Circle.Radius = Reader.ReadDouble();
        Circle.IsFull = true;

        if (0 != (Opts & 1))
            Circle.Extrusion = ReadPoint(true);
    }
}

partial class TextReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Text = (CADText)Entity;

        Text.Point = ReadPoint(false);
        Text.Height = Reader.ReadDouble();
        Text.Text = readLetter();

        // Each optional field is present only when its Opts bit is set, and the fields appear in
        // this fixed order; reading them in another order misreads everything after.
        if (0 != (0x01 & Opts))
            Text.RotationAngle = (float)Reader.ReadAngle();

        if (0 != (0x02 & Opts))
            Text.BoxWidth = (float)Reader.ReadDouble();

        if (0 != (0x04 & Opts))
            Text.ObliqueAngle = (float)Reader.ReadAngle();

        // Bit 0x08 is passed to SetGen instead of gating a read here.
        SetGen(0 != (0x08 & Opts));

        // The byte under bit 0x10 is read and discarded to keep the stream aligned.
        if (0 != (0x10 & Opts))
            Reader.fStream.ReadByte();

        if (0 != (0x20 & Opts))
            Text.HAlign = (byte)Reader.fStream.ReadByte();

        if (0 != (0x40 & Opts))
            Text.AlignPoint = ReadPoint(false);

        // Extrusion is read only for versions above DXF13, even when bit 0x80 is set.
        if (DWGVersion.DXF13 < Reader.Version && 0 != (0x80 & Opts))
            Text.Extrusion = ReadPoint(true);

        if (0 != (0x100 & Opts))
            Text.VAlign = (byte)Reader.fStream.ReadByte();
    }
}

class ArcReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Arc = (CADArc)Entity;

        Arc.Point = ReadPoint(false);
        Arc.Radius = Reader.ReadDouble();
        // Both angles are stored in radians and converted to degrees by ReadAngle.
        Arc.StartParam = Reader.ReadAngle();
        Arc.EndParam = Reader.ReadAngle();
        Arc.IsFull = true;

        if (0 != (Opts & 1))
            Arc.Extrusion = ReadPoint(true);
    }
}

class SolidReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Solid = (CADSolid)Entity;

        Solid.Point = ReadPoint(false);
        Solid.Point1 = ReadPoint(false);
        Solid.Point2 = ReadPoint(false);
        Solid.Point3 = ReadPoint(false);

        if (0 != (Opts & 1))
            Solid.Extrusion = ReadPoint(true);
    }
}

class BlockReader : EntityReaderBase
{
    /// <summary>
    /// Makes this block the OwnerEntity for the entities that follow and files the block itself
    /// under the Blocks section; it leaves CurrentEntity unchanged.
    /// </summary>
    public override CADEntity GetOwner()
    {
        Delay = true;
        Reader.OwnerEntity = Entity;
        return Reader.Converter.GetSection(FaceModule.ConvSection.Blocks);
    }

    public override void ReadData()
    {
        var Block = (CADBlock)Entity;

        Block.Level = -1;
        Block.Offset = ReadPoint(false);
        // The name is taken from the block table by position before any inline name is read.
        Block.Name = Reader.NextBlockName();

        // Opts 4 without bit 2 reads a name that replaces the table name unless the table name
        // starts with it. Bit 2 reads an xref path and sets Flags bit 4. For example, Opts 6 gives
        // 6 under the mask, so it takes the xref branch.
        if (4 == (Opts & 6))
        {
            var name = readLetter();

            if (Block.Name.IndexOf(name) != 0)
                Block.Name = name;
        }
        else if (0 != (Opts & 2))
        {
            Block.XrefPath = readLetter();
            Block.Flags |= 4;
        }
    }
}

class BlockEndReader : EntityReaderBase
{
    /// <summary>
    /// Passes the open block to Converter.Loads and returns null; OwnerEntity is not cleared here.
    /// </summary>
    public override CADEntity GetOwner()
    {
        if (Reader.OwnerEntity != null)
            Reader.Converter.Loads(Reader.OwnerEntity);

        return null;
    }
}

class SeqendReader : EntityReaderBase
{
    public override CADEntity GetOwner()
    {
        // Only a CurrentEntity whose exact type is CADPolyLine is passed to Loads; a derived type
        // would not match.
        if (Reader.CurrentEntity.GetType() == typeof(CADPolyLine))
            Reader.Converter.Loads(Reader.CurrentEntity);

        return null;
    }
}

class InsertReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Insert = (CADInsert)Entity;
        // Scale starts at 1 on every axis; only axes whose Opts bit is set are overwritten.
        DPoint scale = new DPoint(1, 1, 1);

        // FindBlock must come first because the block index sits before the insertion point in the
        // record.
        Reader.FindBlock(Insert);

        Insert.Point = ReadPoint(false);

        if (0 != (Opts & 0x01))
            scale.X = Reader.ReadDouble();

        if (0 != (Opts & 0x02))
            scale.Y = Reader.ReadDouble();

        if (0 != (Opts & 0x04))
            Insert.Angle = (float)Reader.ReadAngle();

        if (0 != (Opts & 0x08))
            scale.Z = Reader.ReadDouble();

        // The shift binds tighter than &, so this tests 0x100, the ninth bit.
        if (0 != (Opts & 0x01 << 8))
            Insert.Extrusion = ReadPoint(true);

        Insert.Scale = scale;
    }
}

/// <summary>
/// Follows TextReader's order, but a flags byte follows the text and every optional bit moves up
/// one place: 0x01 is a skipped byte, rotation moves to 0x02, and so on up to extrusion at 0x100.
/// </summary>
class AttdefReader : TextReader
{
    public override void ReadData()
    {
        var Attdef = (CADAttdef)Entity;

        Attdef.Point = ReadPoint(false);
        Attdef.Height = Reader.ReadDouble();
        readLetter(Attdef);

        Attdef.Flags = (byte)Reader.fStream.ReadByte();

        if (0 != (0x01 & Opts))
            Reader.fStream.ReadByte();

        if (0 != (0x02 & Opts))
            Attdef.RotationAngle = (float)Reader.ReadAngle();

        if (0 != (0x04 & Opts))
            Attdef.BoxWidth = (float)Reader.ReadDouble();

        // This value is read and discarded.
        if (0 != (0x08 & Opts))
            Reader.ReadDouble();

        SetGen(0 != (0x10 & Opts));

        if (0 != (0x20 & Opts))
            Reader.fStream.ReadByte();

        if (0 != (0x40 & Opts))
            Attdef.HAlign = (byte)Reader.fStream.ReadByte();

        if (0 != (0x80 & Opts))
            Attdef.AlignPoint = ReadPoint(false);

        if (DWGVersion.DXF13 < Reader.Version && 0 != (0x100 & Opts))
            Attdef.Extrusion = ReadPoint(true);
    }
}

class AttribReader : AttdefReader
{
    /// <summary>
    /// An attribute is owned by the preceding entity only when that entity is a CADInsert,
    /// otherwise the owner is null. CurrentEntity is not updated, so consecutive attributes share
    /// the same insert.
    /// </summary>
    public override CADEntity GetOwner()
    {
        var Owner = Reader.CurrentEntity;

        if (Owner is not CADInsert)
            Owner = null;

        return Owner;
    }
}

class VertexReader : EntityReaderBase
{
    public override CADEntity GetOwner()
    {
        var Owner = Reader.CurrentEntity;

        if (Owner is not CADPolyLine)
            Owner = null;

        return Owner;
    }

    public override void ReadData()
    {
        var Vert = (CADVertex)Entity;

        // Bit 32 means the record stores no point for this vertex.
        if (0 == (Opts & 32))
            Vert.Point = ReadPoint(false);

        if (0 != (Opts & 1))
            Vert.StartWidth = (float)Reader.ReadDouble();

        if (0 != (Opts & 2))
            Vert.EndWidth = (float)Reader.ReadDouble();

        if (0 != (Opts & 4))
            Vert.Bulge = Reader.ReadDouble();

        if (0 != (Opts & 8))
            Vert.Flags = (byte)Reader.fStream.ReadByte();

        // Flags of exactly 128 means three vertex indices follow, or four when Opts bit 256 is
        // set; the short cast turns 0xFFFF into -1.
        if (Vert.Flags == 128)
        {
            Vert.PolyFaceVertexIndex1 = (short)Reader.ReadUShort(Reader.fStream);

            Vert.PolyFaceVertexIndex2 = (short)Reader.ReadUShort(Reader.fStream);

            Vert.PolyFaceVertexIndex3 = (short)Reader.ReadUShort(Reader.fStream);

            if (0 != (Opts & 256))
                Vert.PolyFaceVertexIndex4 = (short)Reader.ReadUShort(Reader.fStream);
        }

        // Flag bits 64 or 128 zero both widths, including any values just read.
        if (0 != (Vert.Flags & 192))
        {
            Vert.StartWidth = 0f;
            Vert.EndWidth = 0f;
        }
    }
}

class PolyLineReader : EntityReaderBase
{
    public override void ReadData()
    {
        Delay = true;

        var Poly = (CADPolyLine)Entity;
        Poly.IsFull = true;

        if (0 != (Opts & 1))
        {
            // Closed follows bit 1 of the flags byte.
            Poly.Flags = Reader.fStream.ReadByte();
            Poly.Closed = 0 != (Poly.Flags & 1);
        }

        if (0 != (Opts & 2))
            Poly.StartWidth = (float)Reader.ReadDouble();

        if (0 != (Opts & 4))
            Poly.EndWidth = (float)Reader.ReadDouble();

        if (0 != (Opts & 8))
            Poly.Extrusion = ReadPoint(true);

        if (0 != (Opts & 16))
            Poly.MeshM = Reader.ReadUShort(Reader.fStream);

        if (0 != (Opts & 32))
            Poly.MeshN = Reader.ReadUShort(Reader.fStream);

        // Bit 64 reads both mesh counts and replaces any values read under bits 16 and 32.
        if (0 != (Opts & 64))
        {
            Poly.MeshM = Reader.ReadUShort(Reader.fStream);
            Poly.MeshN = Reader.ReadUShort(Reader.fStream);
        }
    }
}

class Face3dReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Face = (CAD3dFace)Entity;

        // Before DXF13, each corner has its own Opts bit (0x01 to 0x08) passed to ReadPoint. Later
        // versions pass one value for all four corners, true when Flag bit 4 is clear.
        if (Reader.Version < DWGVersion.DXF13)
        {
            Face.Point = ReadPoint(0 != (Opts & 1));
            Face.Point1 = ReadPoint(0 != (Opts & 2));
            Face.Point2 = ReadPoint(0 != (Opts & 4));
            Face.Point3 = ReadPoint(0 != (Opts & 8));
        }
        else
        {
            var isnull = 0 == (Flag & 4);

            Face.Point = ReadPoint(isnull);
            Face.Point1 = ReadPoint(isnull);
            Face.Point2 = ReadPoint(isnull);
            Face.Point3 = ReadPoint(isnull);
        }
    }
}

class DimensionReader : EntityReaderBase
{
    public override void ReadData()
    {
        var Dim = (CADDimension)Entity;

        // The block index is read first; the next 40 bytes are then skipped without being read.
        Reader.FindBlock(Dim);

        Reader.fStream.Position += 40;

        if (0 != (Opts & 0x01))
            Dim.Point = ReadPoint(false);

        // Old versions clear bit 0x01 after the optional point, so the test below sees bit 0x02
        // alone. For example, Opts 3 becomes 2 and the flags byte is read, while newer versions
        // with Opts 3 skip it.
        if (Reader.OldVersion())
            Opts &= unchecked((ushort)~0x01);

        if (2 == (Opts & 0x03))
            Dim.Flags = (byte)Reader.fStream.ReadByte();

        // Values under bits 0x04 to 0x0800 are read only to move past them; bits 0x1000 and 0x2000
        // are never tested.
        if (0 != (Opts & 0x04))
            readLetter();
        if (0 != (Opts & 0x08))
            ReadPoint(true);
        if (0 != (Opts & 0x010))
            ReadPoint(true);
        if (0 != (Opts & 0x020))
            ReadPoint(true);
        if (0 != (Opts & 0x040))
            ReadPoint(true);
        if (0 != (Opts & 0x080))
            Reader.ReadDouble();
        if (0 != (Opts & 0x0100))
            Reader.ReadDouble();
        if (0 != (Opts & 0x0200))
            Reader.ReadDouble();
        if (0 != (Opts & 0x0400))
            Reader.ReadDouble();
        if (0 != (Opts & 0x0800))
            Reader.ReadDouble();
        if (0 != (Opts & 0x4000))
            Dim.Extrusion = ReadPoint(true);
    }
}
