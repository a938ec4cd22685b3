/*
 * Plain value holders for a DWG table descriptor (size, count, start), a block-table entry (flag,
 * name) and an entity record header (kind, flag, length, layer, options); each property only
 * stores and returns its backing field, with no checks or conversion.
 */
namespace CADImport.DWG;

using System;

/// <summary>
/// As a struct it is copied on assignment; HandleTableSet keeps its five instances as fields rather
/// than properties, so callers can set Size, Nr and Start on them in place.
/// </summary>
struct DWG12Table
{
    private ushort size;
    private int nr;
    private int start;

    public UInt16 Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    public Int32 Nr
    {
        get { return this.nr; }
        set { this.nr = value; }
    }

    public Int32 Start
    {
        get { return this.start; }
        set { this.start = value; }
    }
}

struct BlockRecord
{
    private byte flag;
    private string name;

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
}

struct EntRecord
{
    private byte kind;
    private byte flag;
    private ushort length;
    private ushort layer;
    private ushort opts;

    public Byte Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    public Byte Flag
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    public UInt16 Length
    {
        get { return this.length; }
        set { this.length = value; }
    }

    public UInt16 Layer
    {
        get { return this.layer; }
        set { this.layer = value; }
    }

    public UInt16 Opts
    {
        get { return this.opts; }
        set { this.opts = value; }
    }
}
