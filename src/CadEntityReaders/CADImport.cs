/*
 * Entity and object readers that turn DWG-style records and bit-stream data into CAD model
 * objects, plus the structures and decompressors used to read 2010-format file pages. The entity
 * classes override AddRecord to handle extended-data group codes (1000–1071) before or after
 * passing each record to the base class, and several use the ref cVal cursor to carry meaning from
 * one record to the next. The stream readers all advance one shared DwgReaderBase.pointer passed
 * by ref, so the order of Read calls must match the stored order exactly. The header structs read
 * fixed fields with BitConverter at known offsets. The two decompressors expand literal runs and
 * back references into a buffer the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Permissions;
using App.CadWrappers;
using CADImport;
using CADImport.DWG;

namespace CadEntityReaders
{
    [Serializable]
    class PolylineEntity : CADPolyLine
    {
        /// <summary>
        /// The base class decides whether the entity is accepted, and nothing changes on rejection.
        /// An accepted entity is cast to CADVertex, so any non-vertex the base accepts would throw
        /// InvalidCastException here.
        /// </summary>
        public override bool AddEntity(CADEntity entity)
        {
            bool added = base.AddEntity(entity);
            if (!added)
            {
                return added;
            }

            CADVertex vertex = (CADVertex)entity;
            // A vertex whose Z is exactly 0 takes the polyline's elevation. For example, with the
            // polyline at Z = 5, vertex (1, 2, 0) becomes (1, 2, 5). A vertex placed at Z = 0 on
            // purpose is treated the same way. The write goes to the point field, not the Point
            // property that was read.
            if (vertex.Point.Z == 0)
            {
                vertex.point.Z = this.Point.Z;
            }

            return added;
        }

        /// <summary>
        /// Returns the same type for every instance, whatever the base class reports.
        /// </summary>
        public override EntityType EntType
        {
            get
            {
                return EntityType.DWGPolyline;
            }
        }
    }

	[Serializable]
	internal class PlaceholderEntity : ProxyEntity
	{
		public PlaceholderEntity()
		{
		}
	}

	[Serializable]
	internal class AttributeDefinition : ProxyNamedEntity
	{
		private AttributeType attributeType;

		private string tag;

		private byte flags;

		/// <summary>
		/// Typed as the column reader below, so attribute text can carry column layout data.
		/// </summary>
		protected MTextColumnData TextColumnData;

		private int fieldLength;
	}

	[Serializable]
	internal class AttributeEntity : AttributeDefinition
	{
		public AttributeEntity()
		{
		}
	}

	[Serializable]
	internal partial class ViewportEntity : ProxyEntity
	{
		protected int RowIndex;

		protected int ColumnIndex;

		protected ulong OwnerHandle;

		protected int Flags;

		/// <summary>
		/// Extended-data codes are handled here: 1003 adds a frozen-layer handle, and 1010 (a
		/// point) and 1040 (a double) go to the matching ApplyViewportValue overload. Each cast
		/// needs the boxed type shown (ulong, DPoint, double), or it throws. Every record, handled
		/// here or not, is still passed to the base afterward, so the base sees the full sequence.
		/// </summary>
		protected override void AddRecord(int code, object data, ref int cVal)
		{
			switch (code)
			{
				case 1003:
					{
						((CADViewPort)this.Entity).FrozenLayers.Add((ulong)data);
						break;
					}
				case 1010:
					{
						this.ApplyViewportValue((DPoint)data, (CADViewPort)this.Entity);
						break;
					}
				case 1040:
					{
						this.ApplyViewportValue((double)data, (CADViewPort)this.Entity);
						break;
					}
			}
			base.AddRecord(code, data, ref cVal);
		}
	}

	[Serializable]
	internal class TableRecordBase : ProxyEntity
	{
		public TableRecordBase()
		{
		}
	}

	[Serializable]
	internal class TableRecordEntry : TableRecordBase
	{
		public TableRecordEntry()
		{
		}
	}

	[Serializable]
	internal class HandleObject : ProxyLinkedEntity
	{
		internal ulong ObjectHandle;

		public HandleObject()
		{
		}
	}

	[Serializable]
	internal class ReactorObject : HandleObject
	{
		public ReactorObject()
		{
		}
	}

	[Serializable]
	internal class DictionaryObject : HandleObject
	{
		public DictionaryObject()
		{
		}
	}

	[Serializable]
	internal class XrecordObject : HandleObject
	{
		public XrecordObject()
		{
		}
	}

	[Serializable]
	internal class GroupObject : HandleObject
	{
		public GroupObject()
		{
		}
	}

	[Serializable]
	internal class LayerObject : HandleObject
	{
		public LayerObject()
		{
		}
	}

	[Serializable]
	internal class LineTypeObject : HandleObject
	{
		public LineTypeObject()
		{
		}
	}

	[Serializable]
	internal class ViewStyleObject : HandleObject
	{
		public ViewStyleObject()
		{
		}
	}

	[Serializable]
	internal class UcsObject : HandleObject
	{
		public UcsObject()
		{
		}
	}

	internal class ProxyObject : HandleObject
	{
		public ProxyObject()
		{
		}
	}

	[Serializable]
	internal class MTextColumnData : ProxyEntity
	{
		protected ulong ColumnHandle;

		private bool isColumnData;

		/// <summary>
		/// A code 1000 string switches modes: column mode is on exactly when the string contains
		/// "ACAD_MTEXT_COLUMN", and it stays that way until the next 1000 record. Outside column
		/// mode, records go to the base as usual. In column mode, only 1005 handles are kept, added
		/// to children; all other codes are dropped, including the 1000 record that turned the mode
		/// on. Example: 1000 "x" then 1005 h sends h to the base, but after a marker string, 1005 h
		/// lands in children.
		/// </summary>
		protected override void AddRecord(int code, object data, ref int cVal)
		{
			if (code == 1000)
			{
				this.isColumnData = data.ToString().Contains("ACAD_MTEXT_COLUMN");
			}
			if (!this.isColumnData)
			{
				base.AddRecord(code, data, ref cVal);
				return;
			}
			if (code == 1005)
			{
				this.children.Add((ulong)data);
			}
		}

		/// <summary>
		/// Reads the column layout from the bit stream and appends it as group-code/value pairs in
		/// stream order. Every Read moves r_r.pointer, so the call order is what keeps later fields
		/// aligned.
		/// </summary>
		protected override void ReadEmbeddedData(DwgReaderBase r_r, ref IndexedValueList records)
		{
			short columnType = r_r.ReadBS(ref r_r.pointer);
			// This bit is read and thrown away only to move the pointer past it.
			r_r.ReadBit(ref r_r.pointer);
			records.Add(new KeyValuePair<int, object>(70, columnType));
			records.Add(new KeyValuePair<int, object>(71, r_r.ReadBL(ref r_r.pointer)));
			// Ten bit-doubles in order: 10/20/30 and 11/21/31 are the X/Y/Z of two points by
			// group-code convention, followed by 40–43.
			int[] groupCodes = new int[] { 10, 20, 30, 11, 21, 31, 40, 41, 42, 43 };
			foreach (int groupCode in groupCodes)
			{
				records.Add(new KeyValuePair<int, object>(groupCode, r_r.ReadBD(ref r_r.pointer)));
			}
			int columnKind = r_r.ReadBS(ref r_r.pointer);
			// Code 71 is now added a second time, so a consumer looking up 71 must expect two
			// entries in order.
			records.Add(new KeyValuePair<int, object>(71, columnKind));
			// Kind 0 means no column section follows, so reading stops here with the pointer right
			// after the kind.
			if (columnKind == 0)
			{
				return;
			}
			int columnCount = r_r.ReadBL(ref r_r.pointer);
			records.Add(new KeyValuePair<int, object>(72, columnCount));
			records.Add(new KeyValuePair<int, object>(44, r_r.ReadBD(ref r_r.pointer)));
			records.Add(new KeyValuePair<int, object>(45, r_r.ReadBD(ref r_r.pointer)));
			int autoHeight = r_r.ReadBit(ref r_r.pointer);
			records.Add(new KeyValuePair<int, object>(73, autoHeight));
			records.Add(new KeyValuePair<int, object>(74, r_r.ReadBit(ref r_r.pointer)));
			// Column heights are stored only when the kind is 2 and the auto-height bit is not 1.
			// For example, kind 2, auto-height 0 and count 3 add three code-46 records; with
			// auto-height 1, none are read.
			if (autoHeight != 1 && columnKind == 2)
			{
				for (int i = 0; i < columnCount; i++)
				{
					records.Add(new KeyValuePair<int, object>(46, r_r.ReadBD(ref r_r.pointer)));
				}
			}
		}
	}

	[Serializable]
	internal class MTextColumnProxy : MTextColumnData
	{
		/// <summary>
		/// The empty override reads no proxy data and leaves the reader pointer where it was.
		/// </summary>
		public override void ReadEntProxyData(DwgReaderBase r_r)
		{
		}
	}

	[Serializable]
	internal class ProxyBaseObject : ProxyEntity
	{
		public ProxyBaseObject()
		{
		}
	}

	[Serializable]
	internal class ProxyEntityObject : ProxyBaseObject
	{
		public ProxyEntityObject()
		{
		}
	}

	[Serializable]
	internal class LeaderBaseObject : ProxyLinkedEntity
	{
		public LeaderBaseObject()
		{
		}
	}

	[Serializable]
	internal class BlockRecordObject : ProxyEntity
	{
		public BlockRecordObject()
		{
		}
	}

	[Serializable]
	internal class PlotSettingsObject : ProxyEntity
	{
		public PlotSettingsObject()
		{
		}
	}

	[Serializable]
	internal class ImageDefObject : ProxyTextBase
	{
		public ImageDefObject()
		{
		}
	}

	[Serializable]
	internal class ImageDefReactorObject : ProxyTextBase
	{
		public ImageDefReactorObject()
		{
		}
	}

	[Serializable]
	internal class SortEntsTableObject : ProxyEntity
	{
		public SortEntsTableObject()
		{
		}
	}

	[Serializable]
	internal class VisualStyleObject : ProxyEntity
	{
		public VisualStyleObject()
		{
		}
	}

	[Serializable]
	internal class MaterialBaseObject : ProxyEntity
	{
		public MaterialBaseObject()
		{
		}
	}

	[Serializable]
	internal class MaterialObject : MaterialBaseObject
	{
		protected ulong MaterialHandle;

		public MaterialObject()
		{
		}
	}

	[Serializable]
	internal partial class LeaderObject : ProxyEntity
	{
		protected int PointCount;

		protected double HorizontalOffset;

		protected double VerticalOffset;

		protected ulong AnnotationHandle;

		protected bool HasHookLine;

		protected ulong StyleHandle;

		protected int ColorIndex;

		/// <summary>
		/// cVal is a cursor kept across calls: a 1070 record stores its integer in cVal, and that
		/// decides how the next record is read. After the switch, every record still goes to the
		/// base with the updated cVal.
		/// </summary>
		protected override void AddRecord(int code, object data, ref int cVal)
		{
			switch (code)
			{
				case 1000:
					{
						// For cursor 5 the name gets a trailing underscore before lookup. Cursors
						// 5 and 6 look up the upper-cased name in ArrowTypeNames. An unknown name
						// gives IndexOf −1, which the byte cast turns into 255.
						string arrowName = (string)data;
						if (cVal == 5)
						{
							arrowName = string.Concat(arrowName, '_');
						}
						if (cVal == 5 || cVal == 6)
						{
							(this.Entity as CADLeader).ArrowType = (byte)Array.IndexOf<string>(CADConst.ArrowTypeNames, arrowName.ToUpper());
						}
						break;
					}
				case 1005:
					{
						this.StyleHandle = (ulong)data;
						break;
					}
				case 1040:
					{
						this.ApplyDoubleValue((double)data, ref cVal);
						break;
					}
				case 1070:
					{
						// Cursor 77 marks a color. Example: 1070 77 then 1070 3 sets cVal to 77,
						// then ColorIndex to 3, and resets cVal to 0 so the next 1070 starts a new
						// pair.
						if (cVal == 77)
						{
							this.ColorIndex = Convert.ToInt32(data);
							cVal = 0;
						}
						else
						{
							cVal = Convert.ToInt32(data);
						}
						break;
					}
			}
			base.AddRecord(code, data, ref cVal);
		}
	}

	[Serializable]
	internal class TextStyleRecord : ProxyEntity
	{
		private bool isAcadStyle;

		/// <summary>
		/// Resolves the handle to a pen-table item. If none is found, it returns false and changes
		/// nothing. Otherwise it adds the item's name to the style's extended data and records
		/// whether the item's EntName is "ACAD" in any case. That flag controls AddRecord, so this
		/// must run before the style's records are added.
		/// </summary>
		public override bool CanApplyED(DwgReaderBase r_r, ulong AHandle)
		{
			CADPenTableItem penTableItem = r_r.ObjByHandle<CADPenTableItem>(AHandle);
			if (penTableItem == null)
			{
				return false;
			}
			this.Entity.ExtendedData.AddEntry(new Xtome(penTableItem.Name, false));
			this.isAcadStyle = penTableItem.EntName.ToUpper() == "ACAD";
			return true;
		}

		/// <summary>
		/// The base always receives the record first. The font handling below runs only when
		/// CanApplyED set the flag.
		/// </summary>
		protected override void AddRecord(int code, object data, ref int cVal)
		{
			base.AddRecord(code, data, ref cVal);
			if (!this.isAcadStyle)
			{
				return;
			}
			// The font name is overwritten by each 1000 record, so the last one wins.
			if (code == 1000)
			{
				((CADStyle)this.Entity).FontName = (string)data;
				return;
			}
			if (code != 1071)
			{
				return;
			}
			// Code 1071 is a flag word: bit 0x1000000 adds Italic and bit 0x2000000 adds Bold.
			// Example: 0x3000000 adds both. Flags are only added here, never cleared.
			if (((int)data & 16777216) != 0)
			{
				((CADStyle)this.Entity).FontStyle = ((CADStyle)this.Entity).FontStyle | System.Drawing.FontStyle.Italic;
			}
			if (((int)data & 33554432) != 0)
			{
				((CADStyle)this.Entity).FontStyle = ((CADStyle)this.Entity).FontStyle | System.Drawing.FontStyle.Bold;
			}
		}
	}

	[Serializable]
	internal class SimpleObject : CadObject
	{
		public SimpleObject()
		{
		}
	}

	[Serializable]
	internal partial class HatchBoundaryReader : ProxyEntity
	{
		private long boundaryCount;

		private long edgeCount;

		private int boundaryIndex;

		private int edgeIndex;

		private int edgeType;

		private int boundaryFlags;

		private CADHatch hatch;

		protected CADCurvePolygon CurvePolygon;

		private HatchPatternData patternData;

		private bool solidFill;

		private bool associative;

		protected DwgReaderBase Reader;

		/// <summary>
		/// Moves the pointer forward by one unit, skipping one stored value without reading it. The
		/// MPolygon reader overrides this to skip nothing.
		/// </summary>
		protected virtual void ReadAssociative()
		{
			this.Reader.pointer = (long)((ulong)this.Reader.pointer + 1L);
		}

		protected virtual void ReadFillColorAndOffset()
		{
		}

		/// <summary>
		/// For each boundary loop, reads its flags, appends a new CAD2DBoundaryList and fills it.
		/// Flag bit 2 selects a polyline loop, and otherwise a list of typed edges follows. The
		/// method returns true if any loop has bit 4 set. Example: flags 6 reads a polyline loop
		/// and makes the result true.
		/// </summary>
		protected virtual bool ReadBoundaryData()
		{
			CAD2DCurve curve;
			bool hasDerivedBoundary = false;
			this.boundaryCount = (long)this.Reader.ReadBL(ref this.Reader.pointer);
			this.boundaryIndex = 0;
			while ((long)this.boundaryIndex < this.boundaryCount)
			{
				this.boundaryFlags = this.Reader.ReadBL(ref this.Reader.pointer);
				this.CurvePolygon.BoundaryData.Add(new CAD2DBoundaryList());
				// Takes the list just added, so later curves go into this loop.
				CAD2DBoundaryList item = this.CurvePolygon.BoundaryData[this.CurvePolygon.BoundaryData.Count - 1];
				// Only the low byte of the flags is kept on the list, while the full value drives
				// the checks below.
				item.BoundaryFlags = (byte)this.boundaryFlags;
				hasDerivedBoundary = (hasDerivedBoundary ? true : (this.boundaryFlags & 4) != 0);
				if ((this.boundaryFlags & 2) == 0)
				{
					this.edgeCount = (long)this.Reader.ReadBL(ref this.Reader.pointer);
					this.edgeIndex = 0;
					while ((long)this.edgeIndex < this.edgeCount)
					{
						// Edge type byte: 1 is a line, 2 and 3 both go to ReadArcEdge with
						// opposite flags, and 4 is a spline. Any other value gives a null curve,
						// which is still handed to AddBoundaryCurve, and no edge data is read for
						// it.
						this.edgeType = this.Reader.ReadRC(ref this.Reader.pointer);
						switch (this.edgeType)
						{
							case 1:
								{
									curve = ReadLineEdge();
									break;
								}
							case 2:
								{
									curve = ReadArcEdge(true);
									break;
								}
							case 3:
								{
									curve = ReadArcEdge(false);
									break;
								}
							case 4:
								{
									curve = ReadSplineEdge();
									break;
								}
							default:
								{
									curve = null;
									break;
								}
						}

						AddBoundaryCurve(item, curve);
						this.edgeIndex++;
					}
				}
				else
				{
					this.AddBoundaryCurve(item, this.ReadPolylineBoundary());
				}
				// A trailing count after each loop is read and discarded only to keep the pointer
				// aligned for the next loop.
				this.Reader.ReadBL(ref this.Reader.pointer);
				this.boundaryIndex++;
			}
			// Two short values after all loops are read and discarded for the same alignment
			// reason.
			this.Reader.ReadBS(ref this.Reader.pointer);
			this.Reader.ReadBS(ref this.Reader.pointer);
			return hasDerivedBoundary;
		}
	}

	[Serializable]
	internal class MPolygonBoundaryReader : HatchBoundaryReader
	{
		protected override void ReadAssociative()
		{
		}

		/// <summary>
		/// Every loop is added with BoundaryType 7 and filled by ReadBoundaryLoop, which consumes
		/// the stream itself. The result flag is never set here, so this version returns false.
		/// Only one short value follows the loops, not two as in the hatch reader. Entity must be a
		/// CADMPolygon, or the cast throws.
		/// </summary>
		protected override bool ReadBoundaryData()
		{
			bool hasDerivedBoundary = false;
			CADMPolygon entity = (CADMPolygon)this.Entity;
			int count = this.Reader.ReadBL(ref this.Reader.pointer);
			for (int i = 0; i < count; i++)
			{
				entity.BoundaryData.Add(new CAD2DBoundaryList()
				{
					BoundaryType = 7
				});
				this.ReadBoundaryLoop();
			}
			this.Reader.ReadBS(ref this.Reader.pointer);
			return hasDerivedBoundary;
		}

		protected override void ReadFillColorAndOffset()
		{
			CADMPolygon entity = (CADMPolygon)this.Entity;
			// The fill color comes first and the 2D offset second. The offset is read as raw
			// doubles and cast to CAD2DPoint.
			entity.FillColor = this.Reader.ReadCMC(this, ref this.Reader.pointer);
			entity.Offset = (CAD2DPoint)this.Reader.Read2RD(ref this.Reader.pointer);
		}
	}

	[Serializable]
	internal partial class ItemizedObjectBase : CadObject
	{
		protected ulong ItemHandle;

		protected int ItemVersion;

		protected int ItemCount;

		protected IndexedValueList Records;

		/// <summary>
		/// Reads the object header, then the item count as a bit-long. This must run before
		/// ReadItems, which relies on ItemCount.
		/// </summary>
		protected virtual void NumItems(DwgReaderBase r_r)
		{
			this.ReadObjHeader(r_r);
			this.ItemCount = r_r.ReadBL(ref r_r.pointer);
		}

		protected virtual void ReadItems(DwgReaderBase r_r)
		{
			// Each item is given 8 pointer units, so the end is fixed in advance. Example: 4 items
			// put the end 32 units ahead.
			long end = r_r.pointer + (long)(this.ItemCount << 3);
			this.Records = new IndexedValueList();
			// Records are read until the pointer reaches the end, and then the pointer is set to
			// the end exactly. Any overshoot by the last record is undone, so the version field
			// that follows is read from the right place.
			while (r_r.pointer < end)
			{
				this.ReadRecord(r_r);
			}
			r_r.pointer = end;
			// Only versions with enum value 6 or higher store an extra item version short after
			// the records.
			if ((int)r_r.Version >= 6)
			{
				this.ItemVersion = r_r.ReadBS(ref r_r.pointer);
			}
		}

		/// <summary>
		/// Hook for reading the handle section after the data. The base version reads nothing.
		/// </summary>
		protected virtual void FinalizeObj(DwgReaderBase r_r)
		{
		}
	}

	[Serializable]
	internal partial class ItemizedPointsObject : ItemizedObjectBase
	{
		private List<DPoint> points;

		private bool hasFrontClip;

		private bool hasBackClip;

		private double frontClip;

		private double backClip;

		private DPoint normal;

		private DPoint origin;

		private int displayBoundary;

		private CADMatrix inverseMatrix;

		private CADMatrix clipMatrix;

		protected override void NumItems(DwgReaderBase r_r)
		{
			this.ReadObjHeader(r_r);
			// This variant stores its count as a bit-short rather than a bit-long.
			this.ItemCount = r_r.ReadBS(ref r_r.pointer);
		}

		/// <summary>
		/// Reads ItemCount 2D points, then the normal, origin and display flag. Each clip plane is
		/// read only when its flag short is exactly 1, and any other value means no distance
		/// follows. Two matrices come last. Example: count 4 with both flags 0 reads four points
		/// and no clip distances.
		/// </summary>
		protected override void ReadItems(DwgReaderBase r_r)
		{
			this.points = new List<DPoint>();
			for (int i = 0; i < this.ItemCount; i++)
			{
				this.points.Add(r_r.Read2RD(ref r_r.pointer));
			}
			this.normal = r_r.Read3D(ref r_r.pointer);
			this.origin = r_r.Read3D(ref r_r.pointer);
			this.displayBoundary = r_r.ReadBS(ref r_r.pointer);
			this.hasFrontClip = r_r.ReadBS(ref r_r.pointer) == 1;
			if (this.hasFrontClip)
			{
				this.frontClip = r_r.ReadBD(ref r_r.pointer);
			}
			this.hasBackClip = r_r.ReadBS(ref r_r.pointer) == 1;
			if (this.hasBackClip)
			{
				this.backClip = r_r.ReadBD(ref r_r.pointer);
			}
			this.inverseMatrix = this.ReadMatrix(r_r);
			this.clipMatrix = this.ReadMatrix(r_r);
		}
	}

	[Serializable]
	internal class ItemizedTextObject : ItemizedObjectBase
	{
		private List<ObjectRef> entries;

		private byte cloneFlag;

		/// <summary>
		/// Versions 6 and up store an item version and a clone flag first. ACR14 stores one byte,
		/// which is skipped. Other versions store neither. Each text becomes an entry with handle 0
		/// until FinalizeObj fills it.
		/// </summary>
		protected override void ReadItems(DwgReaderBase r_r)
		{
			if ((int)r_r.Version >= 6)
			{
				this.ItemVersion = r_r.ReadBS(ref r_r.pointer);
				this.cloneFlag = r_r.ReadRC(ref r_r.pointer);
			}
			else if (r_r.Version == DWGVersion.ACR14)
			{
				r_r.ReadRC(ref r_r.pointer);
			}
			this.entries = new List<ObjectRef>();
			for (int i = 0; i < this.ItemCount; i++)
			{
				this.entries.Add(new ObjectRef(r_r.ReadText(this, ref r_r.pointer, false), (ulong)0));
			}
		}

		/// <summary>
		/// Reads one handle per entry in the same order as the texts, so ReadItems must run first
		/// to create ItemCount entries. handleCode is scratch space shared by the successive
		/// ReadHandle calls.
		/// </summary>
		protected override void FinalizeObj(DwgReaderBase r_r)
		{
			byte handleCode = 0;
			for (int i = 0; i < this.ItemCount; i++)
			{
				this.entries[i].Handle = r_r.ReadHandle(ref r_r.pointer, ref handleCode, this.handleId, this);
			}
		}
	}

	[Serializable]
	internal class ItemizedTextDerived : ItemizedTextObject
	{
		public ItemizedTextDerived()
		{
		}
	}

	[Serializable]
	internal class ItemizedLabelObject : ItemizedObjectBase
	{
		private string labelText;

		private int labelType;

		private double firstValue;

		private double secondValue;

		private bool flag;

		/// <summary>
		/// Type, text, two doubles and a flag bit are read in this fixed order. No count is used,
		/// because NumItems below reads none.
		/// </summary>
		protected override void ReadItems(DwgReaderBase r_r)
		{
			this.labelType = r_r.ReadBS(ref r_r.pointer);
			this.labelText = r_r.ReadText(this, ref r_r.pointer);
			this.firstValue = r_r.ReadBD(ref r_r.pointer);
			this.secondValue = r_r.ReadBD(ref r_r.pointer);
			this.flag = r_r.ReadBit(ref r_r.pointer) == 1;
		}

		/// <summary>
		/// Reads only the header, so ItemCount stays at its default for this object.
		/// </summary>
		protected override void NumItems(DwgReaderBase r_r)
		{
			this.ReadObjHeader(r_r);
		}
	}

	[Serializable]
	internal class ObjectContextDataObject : ItemizedObjectBase
	{
		protected override void ReadItems(DwgReaderBase r_r)
		{
		}

		/// <summary>
		/// All data is read here, after the handle stage, into a fresh Records list each time. The
		/// order is a subclass marker, flag short (70), bit (290), second marker, and a handle
		/// (340) resolved against this object's own Handle. ReadEmbeddedData then appends the
		/// subclass-specific pairs.
		/// </summary>
		protected override void FinalizeObj(DwgReaderBase r_r)
		{
			byte handleCode = 0;
			this.Records = new IndexedValueList();
			this.Records.Add(new KeyValuePair<int, object>(100, "AcDbObjectContextData"));
			this.Records.Add(new KeyValuePair<int, object>(70, r_r.ReadBS(ref r_r.pointer)));
			this.Records.Add(new KeyValuePair<int, object>(290, r_r.ReadBit(ref r_r.pointer)));
			this.Records.Add(new KeyValuePair<int, object>(100, "AcDbAnnotScaleObjectContextData"));
			this.Records.Add(new KeyValuePair<int, object>(340, r_r.ReadHandle(ref r_r.pointer, ref handleCode, this.Handle, this)));
			this.ReadEmbeddedData(r_r, ref this.Records);
		}

		protected override void NumItems(DwgReaderBase r_r)
		{
			this.ReadObjHeader(r_r);
		}
	}

[Serializable]
	internal class ReferenceRecordObject : ProxyEntity
	{
		protected ulong ReferenceHandle;

		protected int ReferenceIndex;
	}

	[Serializable]
	internal class AcisEndMarker : ProxyDataBase
	{
		private bool acisEnabled;

		private string binaryEndMarker = "End\u000E\u0002of\u000E\u0004ACIS\r\u0004data";

		private string textEndMarker = "End-of-ACIS-data";

		private byte[] binaryEndMarkerBytes = new byte[] { 69, 110, 100, 14, 2, 111, 102, 14, 4, 65, 67, 73, 83, 13, 4, 100, 97, 116, 97 };

		private byte[] textEndMarkerBytes = new byte[] { 69, 110, 100, 45, 111, 102, 45, 65, 67, 73, 83, 45, 100, 97, 116, 97 };

		internal AcisEndMarker()
		{
			// Whether that support is enabled is read once, when the object is built. A later
			// change in the converter setting does not reach existing instances.
			this.acisEnabled = CADConverter.IsAcisEnabled();
		}
	}

	[Serializable]
	internal class AcisEndMarkerV1 : AcisEndMarker
	{
		public AcisEndMarkerV1()
		{
		}
	}

	[Serializable]
	internal class AcisEndMarkerV2 : AcisEndMarker
	{
		public AcisEndMarkerV2()
		{
		}
	}

	[Serializable]
	internal class AcisEndMarkerV3 : AcisEndMarker
	{
		public AcisEndMarkerV3()
		{
		}
	}

	[Serializable]
	internal class AcisEndMarkerV4 : AcisEndMarker
	{
		public AcisEndMarkerV4()
		{
		}
	}

	[Serializable]
	internal class SectionDescriptor
	{
		private int sectionNumber;

		private int sectionSize;

		private int sectionAddress;

		private int packSize;

		private int unpackSize;

		private string name;

		private int extra;

		/// <summary>
		/// Created empty in the constructor, so it is never null after construction. It is an
		/// untyped list, so callers must cast what they take out of it.
		/// </summary>
		public System.Collections.ArrayList subsections;

		public int SectionNumber
		{
			get
			{
				return this.sectionNumber;
			}
			set
			{
				this.sectionNumber = value;
			}
		}

		public int SectionSize
		{
			get
			{
				return this.sectionSize;
			}
			set
			{
				this.sectionSize = value;
			}
		}

		public int SectionAddress
		{
			get
			{
				return this.sectionAddress;
			}
			set
			{
				this.sectionAddress = value;
			}
		}

		public int PackSize
		{
			get
			{
				return this.packSize;
			}
			set
			{
				this.packSize = value;
			}
		}

		public int UnpackSize
		{
			get
			{
				return this.unpackSize;
			}
			set
			{
				this.unpackSize = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public int Extra
		{
			get
			{
				return this.extra;
			}
			set
			{
				this.extra = value;
			}
		}

		public SectionDescriptor()
		{
			this.subsections = new System.Collections.ArrayList();
		}
	}

	internal class ReedSolomonEncoder
	{
		private uint dataSize;

		private uint parityCount;

		private uint errorCount;

		private System.UInt32[] alphaTable;

		private System.UInt32[] indexTable;

		public uint DSize
		{
			get
			{
				return this.dataSize;
			}
		}

		/// <summary>
		/// The block size is 2^m − 1, using only the low five bits of m. Any m whose low five bits
		/// equal 8 (for example 8 or 40) gives 255, and any other m throws. At most 8 errors are
		/// allowed. Parity is twice the error count and the rest is data. Example: errs 8 gives
		/// parity 16 and data size 239, and errs 0 gives data size 255.
		/// </summary>
		public void Generate(char[] cP, uint m, uint errs)
		{
			uint blockSize = (1u << (int)(m & 31u)) - 1u;
			if (blockSize != 255)
			{
				throw new System.Exception("Block size error");
			}
			if (errs > 8)
			{
				throw new System.Exception("Block size error");
			}
			this.errorCount = errs;
			this.parityCount = this.errorCount << 1;
			this.dataSize = blockSize - this.parityCount;
		}

		/// <summary>
		/// Both 256-entry tables start out zeroed.
		/// </summary>
		public ReedSolomonEncoder()
		{
			this.alphaTable = new uint[256];
			this.indexTable = new uint[256];
		}
	}
}

namespace CADImport.DWG
{
	internal struct DWG2010FileHeader
	{
		internal int GpsRtId;

		internal int GpsLeftId;

		internal int GpsRightId;

		internal int GpsUnknown;

		internal int LastPageId;

		internal ulong LastPageEndOffset;

		internal ulong Hdr2Offset;

		internal uint GapsAmount;

		internal uint PagesAmount;

		internal uint PagesMapId;

		internal ulong PagesMapOffset;

		internal uint SectionsMapId;

		internal uint PagesMaxId;

		internal uint GapsMaxId;

		/// <summary>
		/// The stream serves only as a cursor: each field is read from buffer at stream.Position,
		/// and then the position is moved forward by the field's size. Nine fields take 44 bytes in
		/// all. BitConverter throws if fewer bytes remain in buffer. Fields after PagesAmount are
		/// not set by this method.
		/// </summary>
		public void Parse(byte[] buffer, MemoryStream stream)
		{
			this.GpsRtId = BitConverter.ToInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.GpsLeftId = BitConverter.ToInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.GpsRightId = BitConverter.ToInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.GpsUnknown = BitConverter.ToInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.LastPageId = BitConverter.ToInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.LastPageEndOffset = BitConverter.ToUInt64(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)8;
			this.Hdr2Offset = BitConverter.ToUInt64(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)8;
			this.GapsAmount = BitConverter.ToUInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
			this.PagesAmount = BitConverter.ToUInt32(buffer, (int)stream.Position);
			stream.Position = stream.Position + (long)4;
		}
	}

	internal struct DWG2010PageHeader
	{
		internal uint PageType;

		internal uint SectionId;

		internal uint DataSize;

		internal uint PageSize;

		internal ulong StartOffset;

		internal uint CRC1;

		internal uint CRC2;

		/// <summary>
		/// Fixed layout from offset 0: four uints (bytes 0–15), a ulong at 16, and the two CRCs at
		/// 24 and 28. The array must hold at least 32 bytes.
		/// </summary>
		public void Parse(byte[] arr)
		{
			int offset = 0;
			this.PageType = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.SectionId = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.DataSize = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.PageSize = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.StartOffset = BitConverter.ToUInt64(arr, offset);
			offset = offset + 8;
			this.CRC1 = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.CRC2 = BitConverter.ToUInt32(arr, offset);
		}
	}
}

namespace CadEntityReaders
{
	internal class StreamHeader : ICloneable
	{
		internal ulong HeaderId;

		internal UInt32 PageCount;

		internal UInt32 SectionCount;

		internal UInt32 GapCount;

		internal UInt32 CrcSeed;

		internal UInt32 DataFlags;

		internal UInt32 Checksum;

		internal int RawSize;

		internal string StreamName;

		internal CADCollection<DWG2010StreamPage> Pages;

		internal MemoryStream DataStream;

		/// <summary>
		/// Shared by every instance, because the field is static.
		/// </summary>
		internal static int PageSizeLimit = 32;

		public void Clear()
		{
			this.HeaderId = (ulong)0;
			this.RawSize = 0;
			this.ClearPages();
		}

		/// <summary>
		/// Closes and drops the data stream, so anything still holding a reference to it cannot use
		/// it afterward. An empty page collection object is kept rather than set to null.
		/// </summary>
		public void ClearPages()
		{
			this.StreamName = string.Empty;
			if (this.Pages != null)
			{
				this.Pages.Clear();
			}
			if (this.DataStream != null)
			{
				this.DataStream.Close();
			}
			this.DataStream = null;
		}

		/// <summary>
		/// Reads one ulong and six uints, 32 bytes, from startIndex. It returns the number of bytes
		/// consumed so the caller can move past the header.
		/// </summary>
		public int Parse(byte[] arr, int startIndex)
		{
			int offset = startIndex;
			this.HeaderId = BitConverter.ToUInt64(arr, offset);
			offset = offset + 8;
			this.PageCount = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.SectionCount = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.GapCount = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.CrcSeed = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.DataFlags = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			this.Checksum = BitConverter.ToUInt32(arr, offset);
			offset = offset + 4;
			return offset - startIndex;
		}

		/// <summary>
		/// The data stream is copied byte for byte into a new MemoryStream with the same position,
		/// so the clone keeps reading from the same place without sharing the cursor. GetBuffer
		/// throws if the source stream does not expose its buffer. Pages are copied through the
		/// collection's own Clone.
		/// </summary>
		public object Clone()
		{
			StreamHeader header = new StreamHeader();
			header.CrcSeed = this.CrcSeed;
			if (this.DataStream != null)
			{
				header.DataStream = new MemoryStream();
				header.DataStream.Write(this.DataStream.GetBuffer(), 0, (int)this.DataStream.Length);
				header.DataStream.Position = this.DataStream.Position;
			}
			header.HeaderId = this.HeaderId;
			header.Checksum = this.Checksum;
			if (this.Pages != null)
			{
				header.Pages = (CADCollection<DWG2010StreamPage>)this.Pages.Clone();
			}
			header.PageCount = this.PageCount;
			header.SectionCount = this.SectionCount;
			header.StreamName = this.StreamName;
			header.RawSize = this.RawSize;
			header.DataFlags = this.DataFlags;
			header.GapCount = this.GapCount;
			return header;
		}
	}
}

namespace CADImport.DWG
{
	internal struct DWG2010StreamPage
	{
		internal uint PageId;

		internal uint ComprSize;

		internal ulong DataOffset;

		internal void Reset()
		{
			this.PageId = 0;
			this.ComprSize = 0;
			this.DataOffset = 0;
		}

		/// <summary>
		/// Reads 16 bytes from startIndex: page id, compressed size and data offset.
		/// </summary>
		internal DWG2010StreamPage(byte[] data, int startIndex)
		{
			int offset = startIndex;
			this.PageId = BitConverter.ToUInt32(data, offset);
			offset = offset + 4;
			this.ComprSize = BitConverter.ToUInt32(data, offset);
			offset = offset + 4;
			this.DataOffset = BitConverter.ToUInt64(data, offset);
		}
	}
}

namespace CadEntityReaders
{
	internal partial class Decompressor
	{
		private uint opcode;

		private uint backOffset;

		private uint length;

		private int sourceIndex;

		private int sourceEnd;

		private int destEnd;

		public Decompressor()
		{
			this.opcode = 0;
			this.backOffset = 0;
			this.length = 0;
		}

		/// <summary>
		/// Expands a literal/back-reference stream into dest and stops without an exception
		/// whenever a bound is reached. An empty source throws on the first byte read. A one-byte
		/// source produces no output.
		/// </summary>
		public virtual void Decompress(byte[] source, uint srcSize, byte[] dest, uint dstSize)
		{
			int destIndex = 0;
			this.sourceIndex = 0;
			this.destEnd = this.sourceIndex;
			this.destEnd = (int)((long)this.destEnd + (long)dstSize);
			this.destEnd = (int)dstSize;
			this.sourceEnd = this.sourceIndex;
			this.sourceEnd = (int)Math.Min((long)this.sourceEnd + (long)srcSize, (long)source.Length);
			this.backOffset = 0;
			this.length = 0;
			this.opcode = (uint)source[this.sourceIndex];
			this.sourceIndex++;
			if (this.sourceIndex >= this.sourceEnd)
			{
				return;
			}
			// A first opcode in 0x20–0x2F skips three bytes, and the low three bits of the third
			// byte become the first literal length.
			if ((this.opcode & 240) == 32)
			{
				this.sourceIndex = this.sourceIndex + 3;
				if (this.sourceIndex > this.sourceEnd)
				{
					return;
				}
				this.length = (uint)source[this.sourceIndex - 1];
				this.length &= 7;
			}
			while (this.sourceIndex < this.sourceEnd)
			{
				// With no pending length, ReadLiteralLength works out the literal run length from
				// the current opcode.
				if (this.length == 0)
				{
					this.length = this.opcode;
					this.ReadLiteralLength(source);
				}
				// The literal is copied only when it fits in both buffers, but the output index
				// moves forward either way.
				if ((long)destIndex + (long)this.length <= (long)(int)dest.Length && (long)this.sourceIndex + (long)this.length <= (long)source.Length)
				{
					this.CopyLiteral(source, this.sourceIndex, dest, destIndex, (int)this.length);
				}
				destIndex = (int)((ulong)destIndex + (ulong)this.length);
				if (destIndex >= (int)dest.Length)
				{
					return;
				}
				this.sourceIndex = (int)((ulong)this.sourceIndex + (ulong)this.length);
				this.length = 0;
				if (this.sourceIndex >= (int)source.Length)
				{
					return;
				}
				this.opcode = (uint)source[this.sourceIndex];
				this.sourceIndex++;
				// ReadCompressedBytes sets backOffset and length for the back reference described
				// by this opcode.
				this.ReadCompressedBytes(source);
				while (true)
				{
					// Copying stops if the reference points before the start of the output or
					// would run past the end of dest.
					if ((long)this.backOffset > (long)destIndex || (long)destIndex + (long)this.length > (long)dest.Length)
					{
						return;
					}
					this.CopyBackReference(destIndex, dest, (int)this.length, (int)this.backOffset);
					destIndex = (int)((ulong)destIndex + (ulong)this.length);
					if (destIndex > this.destEnd)
					{
						return;
					}
					// The low three bits of the opcode give a short literal run. A non-zero value
					// breaks out to the outer loop, which copies that run.
					this.length = this.opcode & 7;
					if (this.length != 0 || this.sourceIndex >= this.sourceEnd)
					{
						break;
					}
					this.opcode = (uint)source[this.sourceIndex];
					this.sourceIndex++;
					// An opcode with a high nibble of 0 leaves the match loop so it can be handled
					// as a literal length. A high nibble of 15 is reduced to its low nibble first.
					if (this.sourceIndex > this.sourceEnd || this.opcode >> 4 == 0)
					{
						break;
					}
					if (this.opcode >> 4 == 15)
					{
						this.opcode &= 15;
					}
					this.ReadCompressedBytes(source);
				}
			}
		}
	}

	internal partial class Decompressor2010 : Decompressor
	{
		private int position;

		private uint sourceLength;

		private int destIndex;

		/// <summary>
		/// Nothing happens if either buffer is null or either size is zero. Output starts at
		/// startIndex, but destLimit is dstSize as an absolute index, not relative to the start.
		/// </summary>
		public void Decompress(byte[] source, uint srcSize, byte[] dest, uint dstSize, int startIndex)
		{
			if (source != null && srcSize > 0 && dest != null && dstSize > 0)
			{
				int offset;
				int opcode = 0;
				int count = 0;
				int nextByte = 0;
				int value;
				uint destLimit = 0;
				this.destIndex = startIndex;
				destLimit = destLimit + dstSize;
				this.position = 0;
				this.sourceLength = Math.Min(srcSize, (uint)source.Length);
				for (int i = 0; this.position < (long)this.sourceLength; i++)
				{
					offset = 0;
					count = 0;
					// Each pass first copies the literal run belonging to the previous opcode,
					// which is 0 on the first pass, and only then reads a new opcode.
					this.CopyLiteralRun(opcode, source, dest);
					opcode = source[this.position];
					this.position++;
					// Opcode 17 ends the stream after two more counts are read. It is checked
					// before the range tests below, which would otherwise place it in the 16–31
					// class.
					if (opcode == 17)
					{
						value = this.ReadLiteralCount(source);
						value = this.ReadLiteralCount(source);
						return;
					}
					else
					{
						if (this.destIndex > (long)destLimit)
						{
							throw new Exception("Error decode DWG2010");
						}
						// Short-range match: the offset combines opcode bits 2–3 with the next
						// byte shifted left by 2, and the count is the high nibble minus 1. Taking
						// ShiftRight as a plain right shift, opcode 69 with next byte 3 gives
						// offset 1 | 12 = 13, plus 1 = 14, and count 4 − 1 = 3.
						if (opcode < 16 || opcode >= 64)
						{
							nextByte = source[this.position];
							this.position++;
							value = opcode;
							this.ShiftRight(ref value, 2);
							value = value & 3;
							offset = value | nextByte << 2;
							count = opcode;
							this.ShiftRight(ref count, 4);
							count--;
							offset++;
						}
						else if (opcode < 32)
						{
							this.ReadMatchLength(ref count, opcode, 7, source);
							// Opcode bit 3 becomes 0x4000 in the offset, and 16384 more is added
							// after the offset bytes. So this class always reaches back at least
							// 16384 bytes.
							offset = (opcode & 8) << 11;
							this.ReadMatchOffset(ref opcode, ref nextByte, ref offset, source);
							offset = offset + 16384;
						}
						else
						{
							this.ReadMatchLength(ref count, opcode, 31, source);
							this.ReadMatchOffset(ref opcode, ref nextByte, ref offset, source);
							offset++;
						}
						// The offset may not point before the start of the output. Invalid offsets
						// and an output index past destLimit both throw rather than stop quietly.
						if (offset < 0 || offset > this.destIndex)
						{
							throw new Exception("Error decode DWG2010");
						}
						this.CopyMatch(count, offset, dest);
					}
				}
			}
		}
	}

	internal class EncryptionHeader
	{
		public long Crc1;

		public long Crc2;

		public long Random1;

		public long Random2;

		public long CrcSeedEncoded;

		/// <summary>
		/// Reads five Int64 values from index onward, so 40 bytes must be available.
		/// </summary>
		public void FillValues(byte[] hdr, int index)
		{
			int offset = index;
			this.Crc1 = BitConverter.ToInt64(hdr, offset);
			offset = offset + 8;
			this.Crc2 = BitConverter.ToInt64(hdr, offset);
			offset = offset + 8;
			this.Random1 = BitConverter.ToInt64(hdr, offset);
			offset = offset + 8;
			this.Random2 = BitConverter.ToInt64(hdr, offset);
			offset = offset + 8;
			this.CrcSeedEncoded = BitConverter.ToInt64(hdr, offset);
		}
	}

	internal class PageEntry
	{
		internal long PageId;

		internal long PageSize;

		internal long PageOffset;

		public PageEntry(long id, long size, long offset)
		{
			this.PageId = id;
			this.PageSize = size;
			this.PageOffset = offset;
		}
	}

	internal class SectionInfo
	{
		internal CADCollection<PageInfo> PageInfos = new CADCollection<PageInfo>();

		internal MemoryStream DataStream = new MemoryStream();

		internal long Word1;

		internal long Word2;

		internal long Word3;

		internal long Word4;

		internal long Word5;

		internal long Word6;

		internal long Word7;

		internal long Word8;

		internal string SectionName;

		/// <summary>
		/// Reads eight Int64 values from offset 0, so hdr must hold at least 64 bytes. PageInfos
		/// and DataStream are created with each instance and are never null at the start.
		/// </summary>
		public void FillValues(byte[] hdr)
		{
			int index = 0;
			this.Word1 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word2 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word3 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word4 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word5 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word6 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word7 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word8 = BitConverter.ToInt64(hdr, 8 * index);
		}
	}

	internal class PageInfo
	{
		internal long Word1;

		internal long Word2;

		internal long Word3;

		internal long Word4;

		internal long Word5;

		internal long Word6;

		internal long Word7;

		/// <summary>
		/// Seven 8-byte words, matching what FillValues reads.
		/// </summary>
		public static int Size
		{
			get
			{
				return 56;
			}
		}

		public void FillValues(byte[] hdr)
		{
			int index = 0;
			this.Word1 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word2 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word3 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word4 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word5 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word6 = BitConverter.ToInt64(hdr, 8 * index);
			index++;
			this.Word7 = BitConverter.ToInt64(hdr, 8 * index);
		}
	}
}
