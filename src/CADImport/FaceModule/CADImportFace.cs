using App.CadWrappers;

namespace CADImport.FaceModule
{
	/// <summary>
	/// Makes the objects that show entities in a property grid.
	/// </summary>
	public static class CADImportFace
	{
		/// <summary>
		/// The wrapper that fits the entity's type: a subtype is tested before its base type, and
		/// an entity of a type no wrapper is made for shows the common properties only.
		/// </summary>
		public static ObjEntity EntLowToEntity(CADEntity entity)
		{
			if (entity is CADLine)
				return new LineWrapper((CADLine)entity);
			if (entity is CADMInsert)
				return new MInsertWrapper((CADMInsert)entity);
			if (entity is CADDimension)
				return new DimensionWrapper((CADDimension)entity);
			if (entity is CADInsert)
				return new InsertWrapper((CADInsert)entity);
			if (entity is CADEllipse)
				return new EllipseWrapper((CADEllipse)entity);
			if (entity is CADArc)
				return new ArcWrapper((CADArc)entity);
			if (entity is CADAttrib)
				return new AttdefRecordWrapper((CADAttrib)entity);
			if (entity is CADAttdef)
				return new AttdefWrapper((CADAttdef)entity);
			if (entity is CADText)
				return new TextEntityWrapper(entity);
			if (entity is CADSolid)
				return new SolidWrapper((CADSolid)entity);
			if (entity is CADImageEnt)
				return new ImageEntWrapper((CADImageEnt)entity);
			if (entity is CADPolyPolygon)
				return new PolyPolygonWrapper((CADPolyPolygon)entity);
			return new EntityWrapper(entity);
		}
	}
}
