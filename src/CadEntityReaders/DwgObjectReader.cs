/*
 * Maps numeric type codes to reader classes and to entity classes, and decodes a proxy entity's
 * graphics stream into drawable sub-entities. ReadData walks a bit-addressed stream record by
 * record. Geometry records build polylines, polygons or text and append them to the proxy.
 * Property records change a running SubEntityProperties, and each appended entity takes its own
 * snapshot of it. Transform records push and pop a stack of matrices that moves later points.
 * LoadProxySubEntities runs afterwards: it resolves the stored layer, linetype, scale and color
 * indexes against the converter's tables, then hands each sub-entity and the proxy to the
 * converter.
 */
using App.CadWrappers;
using CADImport;
using CADImport.DWG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace CadEntityReaders
{
  internal abstract partial class DwgObjectReader
  {
    internal const int DefaultCapacity = 6;
    internal const string AppIdTableName = "APPID";
    /// <summary>
    /// Indexed by type code and filled once by the static constructor. Slots with no assignment
    /// (for example 0, 5, 6, 9, 48) stay null, so a lookup can return null.
    /// </summary>
    public static readonly Type[] objects = new Type[96];
    /// <summary>
    /// Parallel to objects: the same code indexes both tables. For example, code 84 pairs
    /// AcadTableObject with CADAcadTable, and code 78 pairs HatchBoundaryReader with CADHatch.
    /// </summary>
    public static readonly Type[] entities = new Type[96];
    /// <summary>
    /// Several codes share one type: object codes 11..13 all use ProxyCurveBase, entity codes
    /// 10..14 all use CADVertex, and entity codes 20..26 all use CADDimension.
    /// </summary>
    static DwgObjectReader ()
    {
      DwgObjectReader.objects[ 1] = typeof (ProxyNamedEntity);
      DwgObjectReader.objects[ 2] = typeof (AttributeEntity);
      DwgObjectReader.objects[ 3] = typeof (AttributeDefinition);
      DwgObjectReader.objects[ 4] = typeof (ProxyPlainEntity);
      DwgObjectReader.objects[ 7] = typeof (ProxyLinkedEntity);
      DwgObjectReader.objects[ 8] = typeof (LeaderBaseObject);
      DwgObjectReader.objects[10] = typeof (ProxyCurveEntity);
      DwgObjectReader.objects[11] = typeof (ProxyCurveBase);
      DwgObjectReader.objects[12] = typeof (ProxyCurveBase);
      DwgObjectReader.objects[13] = typeof (ProxyCurveBase);
      DwgObjectReader.objects[14] = typeof (ProxyLineCurve);
      DwgObjectReader.objects[15] = typeof (ProxyTextBase);
      DwgObjectReader.objects[16] = typeof (ProxyTextEntity);
      DwgObjectReader.objects[17] = typeof (ProxyNestedContainer);
      DwgObjectReader.objects[18] = typeof (ProxyContainer);
      DwgObjectReader.objects[19] = typeof (ProxyGenericEntity);
      DwgObjectReader.objects[20] = typeof (ReactorObject);
      DwgObjectReader.objects[21] = typeof (DictionaryObject);
      DwgObjectReader.objects[22] = typeof (XrecordObject);
      DwgObjectReader.objects[23] = typeof (GroupObject);
      DwgObjectReader.objects[24] = typeof (LayerObject);
      DwgObjectReader.objects[25] = typeof (LineTypeObject);
      DwgObjectReader.objects[26] = typeof (ViewStyleObject);
      DwgObjectReader.objects[27] = typeof (BlockRecordObject);
      DwgObjectReader.objects[28] = typeof (PlotSettingsObject);
      DwgObjectReader.objects[29] = typeof (ImageDefObject);
      DwgObjectReader.objects[30] = typeof (ImageDefReactorObject);
      DwgObjectReader.objects[31] = typeof (ProxyBaseObject);
      DwgObjectReader.objects[32] = typeof (ProxyEntityObject);
      DwgObjectReader.objects[33] = typeof (EmptyRecord);
      DwgObjectReader.objects[34] = typeof (ViewportEntity);
      DwgObjectReader.objects[35] = typeof (SortEntsTableObject);
      DwgObjectReader.objects[36] = typeof (TableRecordBase);
      DwgObjectReader.objects[37] = typeof (AcisEndMarkerV3);
      DwgObjectReader.objects[38] = typeof (AcisEndMarkerV1);
      DwgObjectReader.objects[39] = typeof (AcisEndMarkerV2);
      DwgObjectReader.objects[40] = typeof (ProxyBasicEntity);
      DwgObjectReader.objects[41] = typeof (ProxyBasicDerived);
      DwgObjectReader.objects[42] = typeof (ItemizedTextObject);
      DwgObjectReader.objects[43] = typeof (ItemizedTextDerived);
      DwgObjectReader.objects[44] = typeof (MTextColumnData);
      DwgObjectReader.objects[45] = typeof (LeaderObject);
      DwgObjectReader.objects[46] = typeof (RecordCodeReader);
      DwgObjectReader.objects[47] = typeof (HandleRecord);
      DwgObjectReader.objects[49] = typeof (CadObjectRef);
      DwgObjectReader.objects[51] = typeof (ColoredObject);
      DwgObjectReader.objects[53] = typeof (TextStyleRecord);
      DwgObjectReader.objects[54] = typeof (MaterialObject);
      DwgObjectReader.objects[55] = typeof (VisualStyleObject);
      DwgObjectReader.objects[56] = typeof (HandleSetObject);
      DwgObjectReader.objects[57] = typeof (CadEmptyObject);
      DwgObjectReader.objects[58] = typeof (SortEntsTableObject2);
      DwgObjectReader.objects[65] = typeof (SimpleObject);
      DwgObjectReader.objects[67] = typeof (PenTableObject);
      DwgObjectReader.objects[69] = typeof (ExtendedHandleRecord);
      DwgObjectReader.objects[73] = typeof (MLineStyleReader);
      DwgObjectReader.objects[74] = typeof (ProxyShapeEntity);
      DwgObjectReader.objects[77] = typeof (PlaceholderEntity);
      DwgObjectReader.objects[78] = typeof (HatchBoundaryReader);
      DwgObjectReader.objects[79] = typeof (ItemizedObjectBase);
      DwgObjectReader.objects[82] = typeof (ProxyBlockEntity);
      DwgObjectReader.objects[83] = typeof (ProxyDataEntity);
      DwgObjectReader.objects[84] = typeof (AcadTableObject);
      DwgObjectReader.objects[85] = typeof (MaterialBaseObject);
      DwgObjectReader.objects[86] = typeof (FlagRecord);
      DwgObjectReader.objects[87] = typeof (MPolygonBoundaryReader);
      DwgObjectReader.objects[88] = typeof (UcsObject);
      DwgObjectReader.objects[89] = typeof (ProxyObject);
      DwgObjectReader.objects[90] = typeof (TableRecordEntry);
      DwgObjectReader.objects[91] = typeof (ItemizedPointsObject);
      DwgObjectReader.objects[92] = typeof (ItemizedLabelObject);
      DwgObjectReader.objects[93] = typeof (ObjectContextDataObject);
      DwgObjectReader.objects[94] = typeof (AcisEndMarkerV4);
      DwgObjectReader.objects[95] = typeof (ProxyExtendedDataEntity);
      DwgObjectReader.entities[ 1] = typeof (CADText);
      DwgObjectReader.entities[ 2] = typeof (CADAttrib);
      DwgObjectReader.entities[ 3] = typeof (CADAttdef);
      DwgObjectReader.entities[ 4] = typeof (CADBlockRecord);
      DwgObjectReader.entities[ 7] = typeof (CADInsert);
      DwgObjectReader.entities[ 8] = typeof (CADMInsert);
      DwgObjectReader.entities[10] = typeof (CADVertex);
      DwgObjectReader.entities[11] = typeof (CADVertex);
      DwgObjectReader.entities[12] = typeof (CADVertex);
      DwgObjectReader.entities[13] = typeof (CADVertex);
      DwgObjectReader.entities[14] = typeof (CADVertex);
      DwgObjectReader.entities[15] = typeof (PolylineEntity);
      DwgObjectReader.entities[16] = typeof (PolylineEntity);
      DwgObjectReader.entities[17] = typeof (CADArc);
      DwgObjectReader.entities[18] = typeof (CADCircle);
      DwgObjectReader.entities[19] = typeof (CADLine);
      DwgObjectReader.entities[20] = typeof (CADDimension);
      DwgObjectReader.entities[21] = typeof (CADDimension);
      DwgObjectReader.entities[22] = typeof (CADDimension);
      DwgObjectReader.entities[23] = typeof (CADDimension);
      DwgObjectReader.entities[24] = typeof (CADDimension);
      DwgObjectReader.entities[25] = typeof (CADDimension);
      DwgObjectReader.entities[26] = typeof (CADDimension);
      DwgObjectReader.entities[27] = typeof (CADPoint);
      DwgObjectReader.entities[28] = typeof (CAD3dFace);
      DwgObjectReader.entities[29] = typeof (PolylineEntity);
      DwgObjectReader.entities[30] = typeof (PolylineEntity);
      DwgObjectReader.entities[31] = typeof (CADSolid);
      DwgObjectReader.entities[32] = typeof (CADTrace);
      DwgObjectReader.entities[33] = typeof (CADShape);
      DwgObjectReader.entities[34] = typeof (CADViewPort);
      DwgObjectReader.entities[35] = typeof (CADEllipse);
      DwgObjectReader.entities[36] = typeof (CADSpline);
      DwgObjectReader.entities[37] = typeof (CADRegion);
      DwgObjectReader.entities[38] = typeof (CAD3DSolid);
      DwgObjectReader.entities[39] = typeof (CADBody);
      DwgObjectReader.entities[40] = typeof (CADRay);
      DwgObjectReader.entities[41] = typeof (CADXLine);
      DwgObjectReader.entities[42] = typeof (ExtendedEntity);
      DwgObjectReader.entities[43] = typeof (ExtendedEntity);
      DwgObjectReader.entities[44] = typeof (CADMText);
      DwgObjectReader.entities[45] = typeof (CADLeader);
      DwgObjectReader.entities[46] = typeof (CADTolerance);
      DwgObjectReader.entities[47] = typeof (CADMLine);
      DwgObjectReader.entities[49] = typeof (CADBlock);
      DwgObjectReader.entities[51] = typeof (CADLayer);
      DwgObjectReader.entities[53] = typeof (CADStyle);
      DwgObjectReader.entities[54] = typeof (CADImageEnt);
      DwgObjectReader.entities[55] = typeof (CADImageDef);
      DwgObjectReader.entities[56] = typeof (CADSeqend);
      DwgObjectReader.entities[57] = typeof (CADLineType);
      DwgObjectReader.entities[58] = typeof (CADSortEntsTable);
      DwgObjectReader.entities[65] = typeof (CADVPort);
      DwgObjectReader.entities[67] = typeof (CADPenTableItem);
      DwgObjectReader.entities[69] = typeof (CADDimensionStyle);
      DwgObjectReader.entities[73] = typeof (CADMLineStyle);
      DwgObjectReader.entities[74] = typeof (CADOLE2Frame);
      DwgObjectReader.entities[77] = typeof (CADLWPolyLine);
      DwgObjectReader.entities[78] = typeof (CADHatch);
      DwgObjectReader.entities[79] = typeof (HatchPatternData2);
      DwgObjectReader.entities[82] = typeof (CADLayout);
      DwgObjectReader.entities[83] = typeof (CADProxy);
      DwgObjectReader.entities[84] = typeof (CADAcadTable);
      DwgObjectReader.entities[85] = typeof (CADWipeout);
      DwgObjectReader.entities[86] = typeof (CADSeqend);
      DwgObjectReader.entities[87] = typeof (CADMPolygon);
      DwgObjectReader.entities[88] = typeof (CADDimensionArc);
      DwgObjectReader.entities[89] = typeof (CADDimensionRadialLarge);
      DwgObjectReader.entities[90] = typeof (CADHelix);
      DwgObjectReader.entities[91] = typeof (ExtrudedSurface);
      DwgObjectReader.entities[92] = typeof (NurbsSurface);
      DwgObjectReader.entities[93] = typeof (PatchSurface);
      DwgObjectReader.entities[94] = typeof (CADSurface);
      DwgObjectReader.entities[95] = typeof (CADMesh);
    }
    /// <summary>
    /// Checks whether count items of bitsPerItem bits each still fit between bitPosition and the
    /// end of the stream. It divides the remaining bits instead of multiplying count, so a huge
    /// count cannot overflow. Example: a 100-byte stream has 800 bits; at position 608, 192 bits
    /// remain, so one 192-bit point fits and two do not. A negative count or a non-positive item
    /// size gives false, and a position already past the end accepts only a count of 0.
    /// </summary>
    private static bool FitsInStream ( MemoryStream mStream, long bitPosition, long count, long bitsPerItem )
    {
      if ( count < 0 || bitsPerItem <= 0 ) return false;
      long remaining = mStream.Length * 8L - bitPosition;
      if ( remaining < 0 ) return count == 0;
      return count <= remaining / bitsPerItem;
    }
    /// <summary>
    /// C# evaluates arguments left to right, so the three doubles are consumed as X, then Y, then
    /// Z.
    /// </summary>
    public static DPoint Read3RD ( MemoryStream mStream, ref long bitPosition )
    {
      return new DPoint(ReadRD(mStream, ref bitPosition), ReadRD(mStream, ref bitPosition), ReadRD(mStream, ref bitPosition));
    }
    /// <summary>
    /// Only the top matrix is used because case 29 stores each new matrix already multiplied by the
    /// previous top, so the top holds the whole combined transform. A null or empty stack returns
    /// the point unchanged.
    /// </summary>
    public static DPoint GetTransformPoint ( DPoint point, ArrayList transforms )
    {
      if ( transforms == null || transforms.Count < 1 ) return point;
      return ( ( CADIterate )transforms[transforms.Count - 1] ).matrix.PtXMat(point);
    }
    /// <summary>
    /// When filling is on, a filled clone is added before the outline, so both are appended and
    /// each gets its own property snapshot.
    /// </summary>
    public static void AddFilledPolyToProxy ( CADProxy proxy, CADPolyLine poly, ref SubEntityProperties subProxyProps,
      CADConverter conv, bool filling )
    {
      if ( filling )
      {
        AddEntityToProxy(proxy, CloneFilledPolyline(poly), ref subProxyProps, conv);
      }
      AddEntityToProxy(proxy, poly, ref subProxyProps, conv);
    }
    /// <summary>
    /// Entities and their properties are both inserted at the front, so their indexes line up.
    /// </summary>
    public static void InsertEntityInProxy ( CADProxy proxy, CADEntity ent, ref SubEntityProperties subProxyProps, CADConverter conv )
    {
      conv.OnCreate(ent);
      proxy.Entities.Insert(0, ent);
      proxy.SubEntitiesProps.Insert(0, subProxyProps);
      // The stored props object stays with the entity, and the caller gets a fresh copy, so later
      // property records cannot change entries that were already stored.
      subProxyProps = Copy(subProxyProps);
    }
    /// <summary>
    /// Appending the entity and its props together keeps Entities[i] paired with
    /// SubEntitiesProps[i]; LoadProxySubEntities reads them by the same index.
    /// </summary>
    public static void AddEntityToProxy ( CADProxy proxy, CADEntity ent, ref SubEntityProperties subProxyProps, CADConverter conv )
    {
      conv.OnCreate(ent);
      proxy.AddEntity(ent);
      proxy.SubEntitiesProps.Add(subProxyProps);
      // Same snapshot rule as InsertEntityInProxy: after this call, the caller's props are a new
      // copy.
      subProxyProps = Copy(subProxyProps);
    }
    /// <summary>
    /// Must run after ReadData has filled the proxies. An empty collection returns before any
    /// section is loaded.
    /// </summary>
    public static void LoadProxySubEntities ( CADConverter conv, CADEntityCollection proxies )
    {
      if ( proxies.Count <= 0 ) return;
      CADEntityCollection loadedLayers = new CADEntityCollection();
      CADEntityCollection loadedLTypes = new CADEntityCollection();
      // The layer section is loaded before its count is read. Layer "0" is kept on its own and the
      // other layers go into loadedLayers in table order, so LayerIndex 1 means the first layer
      // that is not "0". If no layer is named "0", layerZero stays null.
      conv.GetSection(FaceModule.ConvSection.Layers).LoadSection();
      CADLayer layerZero = null;
      int count = conv.GetCounts(FaceModule.ConvSection.Layers);
      for ( int i = 0; i < count; i++ )
      {
        if ( (conv.Layers[i] as CADLayer).Name != "0" )
          loadedLayers.Add(conv.Layers[i] as CADLayer);
        else
          layerZero = conv.Layers[i] as CADLayer;
      }
      // BYBLOCK and BYLAYER are left out, compared case-insensitively through ToUpper. LTypeIndex
      // is therefore a zero-based index into the remaining linetypes.
      conv.GetSection(FaceModule.ConvSection.LTypes).LoadSection();
      count = conv.GetCounts(FaceModule.ConvSection.LTypes);
      CADLineType layer;
      for ( int i = 0; i < count; i++ )
      {
        layer = conv.LTypes[i] as CADLineType;
        string s = layer.Name.ToUpper();
        if ( s != "BYBLOCK" && s != "BYLAYER" )
        {
          loadedLTypes.Add(layer);
        }
      }
      int COUNT = proxies.Count;
      CADProxy proxy;
      CADPlotEntity block;
      SubEntityProperties sBlockProps;
      for ( int j = 0; j < COUNT; j++ )
      {
        proxy = proxies[j] as CADProxy;
        // Gives the proxy a continuous linetype when it has none, so sub-entities that fall back
        // to it still get a value.
        if ( proxy.lineType == null ) proxy.lineType = conv.LTypeByName(CADConst.CONTINUOUS);
        count = proxy.Count;
        for ( int i = 0; i < count; i++ )
        {
          block = proxy.Entities[i] as CADPlotEntity;
          sBlockProps = proxy.SubEntitiesProps[i] as SubEntityProperties;
          // Layer resolution: 1..Count picks loadedLayers[index - 1], 0 picks layer "0", and a
          // negative or too-large index falls back to the proxy's layer. Example: with layers "0",
          // "A", "B", loadedLayers is [A, B], so LayerIndex 2 picks B and LayerIndex 3 picks the
          // proxy's layer.
          if ( sBlockProps.LayerIndex > 0 && sBlockProps.LayerIndex <= loadedLayers.Count )
            block.Layer = loadedLayers[sBlockProps.LayerIndex - 1] as CADLayer;
          else if ( sBlockProps.LayerIndex == 0 )
            block.Layer = layerZero;
          else
            block.Layer = proxy.Layer;
          // Unlike LayerIndex, this index is zero-based, and any value outside 0..Count-1 inherits
          // the proxy's linetype.
          if ( sBlockProps.LTypeIndex > -1 && sBlockProps.LTypeIndex < loadedLTypes.Count )
            block.SetLType(loadedLTypes[sBlockProps.LTypeIndex] as CADLineType);
          else
            block.LineType = proxy.lineType;
          // A scale of exactly 0 means "inherit the proxy's linetype scale".
          if ( sBlockProps.LtScale == 0 )
            block.LineTypeScale = proxy.LineTypeScale;
          else
            block.LineTypeScale = ( float )sBlockProps.LtScale;
          // A color ID of 0 or less means "inherit the proxy's color"; a positive ID is converted
          // to a color.
          if ( sBlockProps.ColorID <= 0 )
            block.Color = proxy.Color;
          else
            block.Color = CADConverter.IntToColor(sBlockProps.ColorID);
          block.Visibility = proxy.Visibility;
          // Every sub-entity is loaded before its proxy, so the proxy is handed over with all its
          // children already set up.
          conv.Loads(block);
        }
        conv.Loads(proxy);
      }
      loadedLayers.Clear();
      loadedLTypes.Clear();
    }

    /// <summary>
    /// pointer is a bit offset, not a byte offset; the skips below multiply byte counts by 8. The
    /// first value read is not used afterwards. The second is the number of records that the loop
    /// processes.
    /// </summary>
    public static void ReadData ( CADProxy proxy, MemoryStream mStream, ref long pointer, CADConverter conv )
    {
      long objectType = ReadRL(mStream, ref pointer);
      long objectFlags = ReadRL(mStream, ref pointer);
      SubEntityProperties subProxyProps = new SubEntityProperties();
      ArrayList transforms = null;
      long entSize, endPosition, objTypeId;
      bool hardPointersError = false, filling = false;
      DPoint basePoint, point, extrusion;
      CADPolyLine poly;
      CADPolyPolygon gon;
      double startAngle;
      long polyFaceFlags, entityNumber;
      int i, n, j, indexOfFlags, numVertices;
      CADVertex vertex;
      CAD2DPoint point2D;
      CADText text;
      string textString;
      CADIterate transform;
      double doubleValue;
      int charCode;
      int numBounds;
      // Each record needs at least its two 32-bit header values (64 bits), so a record count that
      // cannot fit makes the method read nothing.
      if ( !FitsInStream(mStream, pointer, objectFlags, 64L) ) return;
      for ( int k = 0; k < objectFlags; k++ )
      {
        // Once a record fails, the remaining records are skipped. Entities that were already added
        // stay on the proxy.
        if ( hardPointersError ) return;
        entSize = ReadRL(mStream, ref pointer);
        objTypeId = ReadRL(mStream, ref pointer);
        long pos = pointer;
        endPosition = pos;
        // entSize counts the 8 header bytes too, so the payload ends (entSize - 8) * 8 bits after
        // the header. Example: entSize 32 gives a 24-byte payload, so endPosition = pos + 192.
        endPosition = endPosition + ( entSize - 8L ) * 8;
        switch ( ( int )objTypeId )
        {
          // Reads a center (moved by the current transform), a radius and a direction vector. The
          // extrusion comes from that vector and a fixed axis: the Y axis when X <= 1 and Y != 1,
          // otherwise the X axis. The sweep is a full turn of 2π. If building the arc fails, the
          // rest of the stream is abandoned.
          case 2:
            poly = new CADPolyLine();
            basePoint = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
            doubleValue = ReadRD(mStream, ref pointer);
            point = Read3RD(mStream, ref pointer);
            if ( point.X <= 1d && point.Y != 1d )
              extrusion = CADExtrusion.Ort(CADExtrusion.Vector(point, new DPoint(0d, 1d, 0d)));
            else
              extrusion = CADExtrusion.Ort(CADExtrusion.Vector(point, new DPoint(1d, 0d, 0d)));
            if ( SetArcSpecFromPoints2D(poly, doubleValue, 6.283185307179586, basePoint, point, extrusion, 47) )
              AddEntityToProxy(proxy, poly, ref subProxyProps, conv);
            else
              hardPointersError = true;
            poly = null;
            break;
          // The three points are passed without applying the transform stack. A failed build just
          // skips the entity and does not stop parsing.
          case 3:
            poly = new CADPolyLine();
            basePoint = Read3RD(mStream, ref pointer);
            point = Read3RD(mStream, ref pointer);
            extrusion = Read3RD(mStream, ref pointer);
            if ( SetCircleSpecFromPoints2D(poly, basePoint, point, extrusion, 47, true) )
              AddEntityToProxy(proxy, poly, ref subProxyProps, conv);
            poly = null;
            break;
          // Here the transform is applied to the finished vertices rather than to the center. The
          // 32-bit value after the start angle is read only to move past it.
          case 4:
            poly = new CADPolyLine();
            basePoint = Read3RD(mStream, ref pointer);
            doubleValue = ReadRD(mStream, ref pointer);
            point = Read3RD(mStream, ref pointer);
            extrusion = CADExtrusion.Ort(Read3RD(mStream, ref pointer));
            startAngle = ReadRD(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            if ( SetArcSpecFromPoints2D(poly, doubleValue, startAngle, basePoint, point, extrusion, 47) )
            {
              foreach ( CADVertex ver in poly.Vertexes )
              {
                ver.Point = GetTransformPoint(ver.Point, transforms);
              }
              AddEntityToProxy(proxy, poly, ref subProxyProps, conv);
            }
            poly = null;
            break;
          // Same layout as case 3 with a trailing 32-bit value, and false instead of true as the
          // last argument.
          case 5:
            poly = new CADPolyLine();
            basePoint = Read3RD(mStream, ref pointer);
            point = Read3RD(mStream, ref pointer);
            extrusion = Read3RD(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            if ( SetCircleSpecFromPoints2D(poly, basePoint, point, extrusion, 47, false) )
            {
              AddEntityToProxy(proxy, poly, ref subProxyProps, conv);
            }
            poly = null;
            break;
          case 6: 
            LoadSolid(proxy, mStream, ref pointer, transforms, ref subProxyProps, conv, false);
            break;
          // The filling flag set by case 20 decides the layout. When it is on, the record holds a
          // point count followed by that many 3D points (192 bits each). They form a single
          // polygon boundary that keeps only X and Y. When it is off, the record goes to
          // LoadSolid.
          case 7:
            if ( filling )
            {
              gon = new CADPolyPolygon();
              gon.Boundaries.Add(new CADCollection<CAD2DPoint>());
              entityNumber = ReadRL(mStream, ref pointer);
              if ( !FitsInStream(mStream, pointer, entityNumber, 192L) )
              {
                hardPointersError = true;
                break;
              }
              for ( j = 0; j < entityNumber; j++ )
              {
                point2D = new CAD2DPoint();
                basePoint = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
                point2D.X = basePoint.X;
                point2D.Y = basePoint.Y;
                gon.Boundaries[0].Add(point2D);
              }
              AddEntityToProxy(proxy, gon, ref subProxyProps, conv);
            }
            else
              LoadSolid(proxy, mStream, ref pointer, transforms, ref subProxyProps, conv, true);
            break;
          // A mesh of M rows by N columns of transformed 3D points. The second check treats one
          // row as N * 192 bits; Math.Max keeps that size positive when N is 0. Example: M = 3, N
          // = 4 reads 12 vertices, or 2304 bits.
          case 8:
            poly = new CADPolyLine();            
            polyFaceFlags = ReadRL(mStream, ref pointer);
            entityNumber = ReadRL(mStream, ref pointer);
            if ( !FitsInStream(mStream, pointer, entityNumber, 192L) ||
                 !FitsInStream(mStream, pointer, polyFaceFlags, Math.Max(1L, entityNumber * 192L)) )
            {
              hardPointersError = true;
              break;
            }
            for ( int m = 0; m < polyFaceFlags; m++ )
            {
              for ( j = 0; j < entityNumber; j++ )
              {
                vertex = new CADVertex();
                vertex.Point = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
                poly.AddEntity(vertex);
              }
            }
            poly.MeshM = (int)polyFaceFlags;
            poly.MeshN = (int)entityNumber;
            AddFilledPolyToProxy(proxy, poly, ref subProxyProps, conv, filling);
            // Jumping to endPosition lines the next record up on its declared size, whatever was
            // actually read.
            pointer = endPosition;
            break;
          // A polyface: a vertex list, then a flat integer list of face groups [n, i1..in]. Each
          // group becomes a face vertex with 1-based indexes. Example: [3, 0, 1, 2] gives indexes
          // 1, 2, 3.
          case 9:
            poly = new CADPolyLine();
            poly.Flags = 64;
            polyFaceFlags = ReadRL(mStream, ref pointer);
            if ( !FitsInStream(mStream, pointer, polyFaceFlags, 192L) )
            {
              hardPointersError = true;
              break;
            }
            for ( j = 0; j < polyFaceFlags; j++ )
            {
              vertex = new CADVertex();
              vertex.Point = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
              poly.AddEntity(vertex);
            }
            poly.MeshM = ( int )polyFaceFlags;
            poly.MeshN = 1;
            entityNumber = ReadRL(mStream, ref pointer);
            if ( !FitsInStream(mStream, pointer, entityNumber, 32L) )
            {
              hardPointersError = true;
              break;
            }
            ArrayList ali = new ArrayList();
            for ( j = 0; j < entityNumber; j++ )
              ali.Add(ReadRL(mStream, ref pointer));
            indexOfFlags = 0;
            while ( indexOfFlags < entityNumber )
            {
              numVertices = Convert.ToInt32(ali[indexOfFlags]);
              // Stops at the first group that has more than 4 or fewer than 0 indexes, or that
              // would run past the list. A group with n = 0 adds a face vertex with no indexes and
              // moves on by one entry.
              if ( numVertices > 4 || numVertices < 0 || indexOfFlags + numVertices >= ali.Count )
                break;
              vertex = new CADVertex();
              vertex.Flags = 128;
              for ( i = 1; i <= numVertices; i++ )
                switch ( i )
                {
                  case 1:
                    vertex.PolyFaceVertexIndex1 = Convert.ToInt32(ali[indexOfFlags + i]) + 1;
                    break;
                  case 2:
                    vertex.PolyFaceVertexIndex2 = Convert.ToInt32(ali[indexOfFlags + i]) + 1;
                    break;
                  case 3:
                    vertex.PolyFaceVertexIndex3 = Convert.ToInt32(ali[indexOfFlags + i]) + 1;
                    break;
                  case 4:
                    vertex.PolyFaceVertexIndex4 = Convert.ToInt32(ali[indexOfFlags + i]) + 1;
                    break;
                }
              indexOfFlags += numVertices + 1;
              poly.AddEntity(vertex);
            }
            // The filled copy is added only when filling is on and the polyline's count matches
            // its MeshS value.
            AddFilledPolyToProxy(proxy, poly, ref subProxyProps, conv, filling && poly.Count == poly.MeshS);
            pointer = endPosition;
            break;
          // Single-byte text. The characters end at a zero byte and are decoded with the drawing's
          // code page.
          case 11:
            text = new CADText();
            text.Point = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
            text.Extrusion = Read3RD(mStream, ref pointer);
            text.Rotation = DPoint.GetAngle(DPoint.Empty, Read3RD(mStream, ref pointer));
            textString = string.Empty;
            numBounds = 0;
            List<byte> Buf = new List<byte>();
            while ( true )
            {
              charCode = ReadRC(mStream, ref pointer);
              numBounds++;
              if ( charCode == 0 ) break;
              Buf.Add(( byte )charCode);
            }
            Encoding encoding;
            encoding = Encoding.GetEncoding(conv.HeadStruct.CodePage);
            textString = new string(encoding.GetChars(Buf.ToArray()));
            // numBounds counts the bytes including the terminator, and the pointer then skips up
            // to the next 4-byte boundary. Example: "AB" plus the terminator is 3 bytes, so 1 byte
            // (8 bits) is skipped.
            if ( numBounds % 4 != 0 ) pointer = pointer + (4 - ( numBounds % 4 )) * 8;
            entityNumber = ReadRL(mStream, ref pointer);
            // A length of -1, or one longer than the decoded string, keeps the whole string.
            if ( entityNumber == -1 || entityNumber > textString.Length )
              entityNumber = textString.Length;
            text.Text = textString.Substring(0, ( int )entityNumber);
            ReadRL(mStream, ref pointer);
            text.Height = GetScaled(ReadRD(mStream, ref pointer), transforms);
            text.WidthRatio = ( float )ReadRD(mStream, ref pointer);
            // Converts radians to degrees. The rotation then adds the angle of a second direction
            // vector to the first one.
            text.ObliqueAngle = ( float )( ReadRD(mStream, ref pointer) * 57.29577951308232 );
            text.Rotation = DPoint.GetAngle(DPoint.Empty, Read3RD(mStream, ref pointer)) + text.Rotation;
            ReadRL(mStream, ref pointer);
            textString = string.Empty;
            // The style name's bytes are cast straight to char, without using the code page.
            while ( ( charCode = ReadRC(mStream, ref pointer) ) != 0 )
              textString += ( char )charCode;
            text.StyleName = textString;
            text.MapRemainingProperties();
            // Moving to endPosition also skips whatever padding follows the style name.
            pointer = endPosition;
            AddEntityToProxy(proxy, text, ref subProxyProps, conv);
            break;
          // Cases 14 through 26 only change the running properties, which apply to every entity
          // appended after them.
          case 14:
            subProxyProps.ColorID = ReadRL(mStream, ref pointer);
            break;
          case 16:
            subProxyProps.LayerIndex = ReadRL(mStream, ref pointer);
            break;
          case 18:
            subProxyProps.LTypeIndex = ReadRL(mStream, ref pointer);
            break;
          case 19:
            subProxyProps.Marker = ReadRL(mStream, ref pointer);
            break;
          case 20:
            // Only the value 1 turns filling on; any other value turns it off. The flag affects
            // cases 7, 8 and 9.
            filling = ReadRL(mStream, ref pointer) == 1;
            break;
          case 22:
            // Uses the first of four bytes as the color; two more are read and dropped, and the
            // fourth is skipped as 8 bits.
            subProxyProps.ColorID = ReadRC(mStream, ref pointer);
            ReadRC(mStream, ref pointer);
            ReadRC(mStream, ref pointer);
            pointer = pointer + 8L * 1L;
            break;
          case 23:
            subProxyProps.LWeight = ReadRL(mStream, ref pointer);
            break;
          case 24:
            subProxyProps.LtScale = ReadRD(mStream, ref pointer);
            break;
          case 26:
            subProxyProps.ProxyType = ReadRL(mStream, ref pointer);
            subProxyProps.PlotStyleIndex = ReadRL(mStream, ref pointer);
            break;
          // Twelve doubles fill the matrix column by column: for each i in 0..2, the entries
          // [0..3, i]. The new matrix is multiplied by the current top so the stack stays
          // cumulative. 32 more bytes are then skipped.
          case 29:
            {
              if ( transforms == null )
                transforms = new ArrayList();
              transform = new CADIterate();
              for ( i = 0; i < 3; i++ )
              {
                for ( j = 0; j < 4; j++ )
                {
                  transform.matrix[j, i] = ReadRD(mStream, ref pointer);
                }
              }
              if ( transforms.Count > 0 )
              {
                n = transforms.Count - 1;
                transform.matrix = CADMatrix.MatXMat(transform.matrix, ( ( CADIterate )transforms[n] ).matrix);
              }
              CADConst.DoScale2D(ref transform);
              transforms.Add(transform);
              pointer = pointer + 8L * 32L;
            }
            break;
          // Pops the newest transform; the record is ignored when the stack is null or empty.
          case 31:
            if ( transforms == null || transforms.Count <= 0 ) break;
            n = transforms.Count - 1;
            transforms.RemoveAt(n);
            break;
          // Same as case 6, with one extra 3D point read and dropped afterwards.
          case 32:
            LoadSolid(proxy, mStream, ref pointer, transforms, ref subProxyProps, conv, false);
            Read3RD(mStream, ref pointer);
            break;
          // Wide text made of 16-bit units that end at 0. Negative codes are kept if IsChar
          // accepts them, otherwise they become "?". Printable ASCII (32..126) is kept as is.
          // Anything else is written as an escape, for example 0x00E9 becomes "\U+00E9".
          case 38:
            text = new CADText();
            text.Point = GetTransformPoint(Read3RD(mStream, ref pointer), transforms);
            text.Extrusion = Read3RD(mStream, ref pointer);
            text.Rotation = DPoint.GetAngle(DPoint.Empty, Read3RD(mStream, ref pointer));
            textString = string.Empty;
            indexOfFlags = 0;
            while ( true )
            {
              charCode = ReadRS(mStream, ref pointer);
              indexOfFlags++;
              if ( charCode == 0 ) break;
              if ( charCode < 0 )
              {
                if ( IsChar(charCode) )
                  textString += ( char )charCode;
                else
                  textString += "?";
              }
              else if ( charCode > 31 && charCode < 127 )
                textString += ( char )charCode;
              else
                textString += "\\U+" + string.Format("{0:X2}", ( charCode >> 8 )) + string.Format("{0:X2}", ( charCode & 0xFF ));
            }
            text.Text = textString.Substring(0, textString.Length);
            // indexOfFlags counts the units including the terminator. An odd count means one more
            // 16-bit unit is read, to reach a 4-byte boundary. Example: "AB" plus 0 is 3 units, so
            // one more unit is read.
            if ( ( indexOfFlags % 2 ) != 0 )
            {
              ReadRS(mStream, ref pointer);
            }
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            text.Height = GetScaled(ReadRD(mStream, ref pointer), transforms);
            text.WidthRatio = ( float )ReadRD(mStream, ref pointer);
            text.ObliqueAngle = ( float )( ReadRD(mStream, ref pointer) * 57.29577951308232 );
            text.Rotation = DPoint.GetAngle(DPoint.Empty, Read3RD(mStream, ref pointer)) + text.Rotation;
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            ReadRL(mStream, ref pointer);
            textString = string.Empty;
            while ( ( charCode = ReadRS(mStream, ref pointer) ) != 0 )
              textString += ( char )charCode;
            text.StyleName = textString;
            text.MapRemainingProperties();
            pointer = endPosition;
            AddEntityToProxy(proxy, text, ref subProxyProps, conv);
            break;
          // Unknown record types are skipped by their payload size, so parsing can go on past
          // types it does not handle.
          default:
            pointer = pointer + ( entSize - 8 ) * 8;
            break;
        }
      }
    }
  }
}
