/*
 * Provides selectable groups of entities. AllEntitiesGroup wraps a whole collection and displays
 * as "All (n)". TypeGroup starts from an empty collection, collects entities of one type through
 * AddEntity, and displays as the type name followed by the count. Count is taken from
 * entityCollection, while Entities exposes the inherited wrapper list; AddEntity appends to both
 * so the two stay in step.
 */
using System;
using System.Collections.Generic;
using CADImport;

namespace App.CadWrappers
{
    internal class AllEntitiesGroup : CADImport.ObjEntities
    {
        protected internal CADImport.CADEntityCollection entityCollection;

        public AllEntitiesGroup(CADEntityCollection entities)
            : base(entities)
        {
            entityCollection = entities;
        }

        public List<CADImport.ObjEntity> Entities
        {
            // Replacing the list does not touch entityCollection, so afterwards Count may differ
            // from Entities.Count.
            get { return objectList; }
            set { objectList = value; }
        }

        public int Count
        {
            get { return entityCollection.Count; }
        }
        public override string ToString()
        {
            return "All (" + Count +")";
        }

    }
    internal class TypeGroup : AllEntitiesGroup
    {
        Type _type;
        public TypeGroup(Type type)
            : base(new CADEntityCollection())
        {
            _type = type;
        }
        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public override string ToString()
        {
            return _type.Name + " (" + Count + ")";
        }
        public void AddEntity(CADEntity ent)
        {
            entityCollection.Add(ent);
            // Each raw entity gets a matching wrapper at the same position in objectList.
            objectList.Add(CADImport.FaceModule.CADImportFace.EntLowToEntity(ent));

        }
    }

}
