/*
 * Holds the state kept for each drawing object while a DWG stream is read, and the first steps of
 * reading it. CadObject keeps the entity, handle, source range and format version, reads the
 * common object header and turns embedded and extended data into coded records. ClassDefinition
 * maps a class's DXF name to an internal class code. ProxyEntity and its subclasses either skip
 * their proxy graphics or, in ProxyDataEntity, pass them to DwgObjectReader.ReadData. Every read
 * goes through the shared DwgReaderBase and advances its pointer by ref, so the reads must run in
 * the order written.
 */
using System;
using System.Collections.Generic;
using CADImport;
using App.CadWrappers;
namespace CadEntityReaders
{
    [Serializable]
    class CadObject
    {
        private CADEntity entity;
        internal ulong handleId;
        private int subEntityCount;
        private ulong sourceStart;
        private ulong sourceEnd;
        /// <summary>
        /// Public and not created here, so it stays null until a caller assigns it.
        /// </summary>
        public CADCollection<ulong> children;
        private DWGVersion version;
        private long objectBeginning;
        private long bitSize;

        /// <summary>
        /// ReadObjHeader branches on this value, so it must be set before the header is read.
        /// </summary>
        public DWGVersion Version
        {
            get { return version; }
            set
            {
                version = value;
            }
        }


        public CADEntity Entity
        {
            get { return entity; }
            set
            {
                entity = value;
            }
        }

        public ulong Handle
        {
            get { return handleId; }
            set
            {
                handleId = value;
            }
        }
        public int SubEnts
        {
            get { return subEntityCount; }
            set
            {
                subEntityCount = value;
            }
        }
        public ulong SrcStart
        {
            get { return sourceStart; }
            set
            {
                sourceStart = value;
            }
        }
        public ulong SrcEnd
        {
            get { return sourceEnd; }
            set
            {
                sourceEnd = value;
            }
        }
        public long ObjectBeginning
        {
            get { return objectBeginning; }
            set
            {
                objectBeginning = value;
            }
        }
        public long BitSize
        {
            get { return bitSize; }
            set
            {
                bitSize = value;
            }
        }
       
        internal long extraOffset1;
        internal long extraOffset2;
        internal long extraOffset3;
        internal long extraOffset4;

        /// <summary>
        /// Reads fields in stream order and gates each one on Version. For example, at Version 8 no
        /// leading RL is read, the BL and the bit are read, and the one-unit skip is not taken.
        /// </summary>
        public virtual void ReadObjHeader(DwgReaderBase r_r)
        {
            if ((int)Version < 6)
            {
                // Read only to move the pointer past the value; the result is discarded.
                r_r.ReadRL(ref r_r.pointer);
            }
            dataLength = r_r.ReadBL(ref r_r.pointer);
            if ((int)Version >= 7)
            {
                // Any bit value other than 1 marks the graphic as absent.
                graphicAbsent = (r_r.ReadBit(ref r_r.pointer) != 1);
            }
            if ((int)Version >= 10)
            {
                r_r.pointer++;
            }

        }

        protected int dataLength;

        internal List<ulong> recordHandles;
        protected bool graphicAbsent;
        protected ulong referenceHandle;

       
        /// <summary>
        /// Returns false, and adds nothing, when no CADPenTableItem is found for the handle.
        /// Otherwise it records the item's name on the entity through Entity.aim.fvf.
        /// </summary>
        public virtual bool CanApplyED(DwgReaderBase r_r, ulong AHandle)
        {
            CADPenTableItem penItem = r_r.ObjByHandle<CADPenTableItem>(AHandle);
            if (penItem == null)
                return false;
            Entity.aim.fvf(new Xtome(penItem.Name, false));
            return true;
        }



        /// <summary>
        /// Expands point codes 1010 to 1013 into three entries, one per coordinate, at code,
        /// code+10 and code+20. For example, 1011 yields 1011, 1021 and 1031. Every other code is
        /// stored as one entry.
        /// </summary>
        protected virtual void AddRecord(int code, object data, ref int cVal)
        {
            switch (code)
            {
                case 1010:
                case 1011:
                case 1012:
                case 1013:

                    DPoint point = (DPoint)data;
                    for (int i = 0; i < 3; i++)
                    {
                        Entity.lastTome.fvg.Add(new Xdata(code + 10 * i, point[i]));
                    }
                    break;


                default:
                    Entity.lastTome.fvg.Add(new Xdata(code, data));
                    break;
            }
        }

        /// <summary>
        /// The leading short is always consumed, even on the early return.
        /// </summary>
        protected virtual void ReadEmbeddedData(DwgReaderBase r_r, ref IndexedValueList records)
        {

            short version = r_r.ReadBS(ref r_r.pointer);
            // The list is set to null only when the value is not 1 and nothing has been collected
            // yet. A non-empty list is still parsed whatever the value is.
            if (version != 1 && records.Count == 0)
            {
                records = null;
                return;

            }
            else
            {
                // Eighteen entries are appended in fixed stream order, so the group codes pair
                // with successive reads. Reordering them would mismatch codes and values.
                records.Add(new KeyValuePair<int, object>(70, version));


                // These ten codes each take one BD in turn, so 10, 20 and 30 receive the first
                // three values read.
                int[] ints = new int[] { 10, 20, 30, 11, 21, 31, 40, 41, 42, 43 };
                foreach (int code in ints)
                    records.Add(new KeyValuePair<int, object>(code, r_r.ReadBD(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(71, r_r.ReadBS(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(72,r_r.ReadBS(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(44, r_r.ReadBD(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(45, r_r.ReadBD(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(73, r_r.ReadBit(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(74, r_r.ReadBit(ref r_r.pointer)));
                records.Add(new KeyValuePair<int, object>(46, r_r.ReadBD(ref r_r.pointer)));
            }
        }

    }



    [Serializable]
    class ClassDefinition
    {
        private int classNumber;
        private string dxfName;
        private string appName;
        private string cppName;
        private byte zombie;
        private int itemClassId;
        internal int classCode;
        /// <summary>
        /// Parallel to knownClassCodes by index. The codes array has one more element, its trailing
        /// 0, which serves as the fallback.
        /// </summary>
        private string[] knownDxfNames = new string[]
		{
			"ACIDBLOCKREFERENCE",
			"IMAGE",
			"IMAGEDEF",
			"SORTENTSTABLE",
			"OLE2FRAME",
			"LWPOLYLINE",
			"HATCH",
			"XRECORD",
			"LAYOUT",
			"ACAD_TABLE",
			"WIPEOUT",
			"WIPEOUTVARIABLES",
			"MPOLYGON",
			"ARC_DIMENSION",
			"LARGE_RADIAL_DIMENSION",
			"HELIX",
			"SPATIAL_FILTER",
			"SCALE",
			"ACDB_MTEXTOBJECTCONTEXTDATA_CLASS",
			"PLANESURFACE",
			"MESH"
		};
        private int[] knownClassCodes = new int[]
		{
			7,
			54,
			55,
			58,
			74,
			77,
			78,
			79,
			82,
			84,
			85,
			86,
			87,
			88,
			89,
			90,
			91,
			92,
			93,
			94,
			95,
			0
		};
        /// <summary>
        /// Finds the DXF name's index and returns the code at the same index. For example, "HATCH"
        /// is at index 6 and gives 78. The match is exact and case-sensitive, and a null name is
        /// not found.
        /// </summary>
        public int GetCode()
        {
            System.Collections.IList list = this.knownDxfNames;
            int num = list.IndexOf(this.dxfName);
            if (num >= 0)
            {
                return this.knownClassCodes[num];
            }
            // Checked only when the name is not found, so a listed name takes precedence over an
            // item class ID of 498.
            if (this.itemClassId == 498)
            {
                return 83;
            }
            // Unmatched names, null included, fall back to the last element, 0.
            return this.knownClassCodes[this.knownClassCodes.Length - 1];
        }
        public string DXFName
        {
            get { return dxfName; }

            set { dxfName = value; }
        }

        public int ClassNumber
        {
            get { return classNumber; }

            set { classNumber = value; }
        }

        public string AppName
        {
            get { return appName; }

            set { appName = value; }
        }

        public string CppName
        {
            get { return cppName; }

            set { cppName = value; }
        }

        public byte Zombie
        {
            get { return zombie; }

            set { zombie = value; }
        }

        public int ItemClassID
        {
            get { return itemClassId; }

            set { itemClassId = value; }
        }


    }





    /// <summary>
    /// Adds proxy-graphics handling on top of the common object state. Most subclasses below add no
    /// behaviour and inherit this reading unchanged.
    /// </summary>
    [Serializable]
    class ProxyEntity : CadObject
    {
        private byte proxyFlag;

        /// <summary>
        /// Only one bit is consumed when it is zero. A nonzero bit leads to DoReadEntProxyData.
        /// </summary>
        public virtual void ReadEntProxyData(DwgReaderBase r_r)
        {
            byte drawinertia = r_r.ReadBit(ref r_r.pointer);
            if (drawinertia != 0)
                DoReadEntProxyData(r_r);

        }
        /// <summary>
        /// Skips the proxy data without parsing it. The length field is 64-bit when Version is
        /// above 8 and an RL otherwise.
        /// </summary>
        public virtual void DoReadEntProxyData(DwgReaderBase r_r)
        {
            long endbit;
            if ((int)r_r.Version > 8)
            {
                // Shifting left by 3 multiplies by 8, so a stored 12 moves the pointer forward by
                // 96.
                endbit = ((long)r_r.ReadUint64(ref r_r.pointer) << 3);
            }
            else
                endbit = (long)r_r.ReadRL(ref r_r.pointer) << 3;
            r_r.pointer += endbit;
        }


        /// <summary>
        /// Defaults to the by-layer color until it is set.
        /// </summary>
        protected CADColor proxyColor = CADColor.ByLayer();

       
        private ulong proxyHandle1;
        internal ulong proxyStart;
        internal ulong proxyEnd;
        private ulong proxyHandle2;
        /// <summary>
        /// Starts true, so the proxy is visible until this is cleared.
        /// </summary>
        internal bool isProxyVisible = true;
        private ulong proxyHandle3;
        private double proxyScale;
        private ulong proxyHandle4;
        protected IndexedValueList proxyRecords;
    }
    /// <summary>
    /// Adds no members; it keeps ProxyEntity's reading.
    /// </summary>
    [Serializable]
    class ProxyGenericEntity : ProxyEntity
    {
    }
    [Serializable]
    class ProxyBasicEntity : ProxyEntity
    {
    }
    [Serializable]
    class ProxyBasicDerived : ProxyBasicEntity
    {

    }
    [Serializable]
    class ProxyNamedEntity : ProxyEntity
    {
        protected ulong proxyOwnerHandle;
        internal string proxyLabel;

    }
    [Serializable]
    class CadObjectRef : CadObject
    {
        private ulong objectRefHandle;
    }
    [Serializable]
    class ProxyPlainEntity : ProxyEntity
    {
    }

    class PenTableEntry : CADPenTableItem
    {
    }



    [Serializable]
    class CadSimpleObject : CadObject
    {
    }
    [Serializable]
    class ProxyShapeEntity : ProxyEntity
    {
    }
    [Serializable]
    class ProxyBlockEntity : ProxyEntity
    {
        /// <summary>
        /// Holds proxy handle data for entities that own child objects.
        /// </summary>
        internal ProxyHandleList proxyHandleSet;
        protected ulong proxyCount;
        protected CADCollection<ulong> proxyChildren;
    }
    [Serializable]
    class ProxyLinkedEntity : ProxyEntity
    {
        protected ulong linkedHandle;
    }
    [Serializable]
    class ProxyContainer : ProxyEntity
    {
    }
    [Serializable]
    class ProxyNestedContainer : ProxyContainer
    {
    }
    [Serializable]
    class ColoredObject : CadObject
    {
        private int color;
        private ulong lineType;
        public int Color
        {
            get { return color; }
            set { color = value; }
        }
        public ulong LType
        {
            get { return lineType; }
            set { lineType = value; }
        }

    }
    [Serializable]
    class CadEmptyObject : CadObject
    {
    }
    [Serializable]
    class ProxyCurveBase : ProxyEntity
    {
    }
    [Serializable]
    class ProxyCurveEntity : ProxyCurveBase
    {
    }
    [Serializable]
    class ProxyLineCurve : ProxyCurveBase
    {
    }
    [Serializable]
    class ProxyTextBase : ProxyEntity
    {
    }
    [Serializable]
    class ProxyTextEntity : ProxyTextBase
    {
    }
    [Serializable]
    class ProxyDataBase : ProxyEntity
    {
    }
    [Serializable]
    class ProxyDataEntity : ProxyDataBase
    {

        /// <summary>
        /// Replaces the skip with a parse. The length is read and discarded, then ReadData consumes
        /// the data from the same stream position.
        /// </summary>
        public override void DoReadEntProxyData(DwgReaderBase r_r)
        {
            if ((int)r_r.Version > 8)
                r_r.ReadUint64(ref r_r.pointer);
            else
                r_r.ReadRL(ref r_r.pointer);
            // Entity must be a CADProxy here, because the cast throws otherwise.
            DwgObjectReader.ReadData((CADProxy)Entity, r_r.fStream, ref r_r.pointer, r_r.Converter);
        }
    }

    [Serializable]
    class ProxyExtendedDataEntity : ProxyDataEntity
    {
    }

}
