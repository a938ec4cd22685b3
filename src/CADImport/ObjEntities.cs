/*
 * Wraps a collection of entities so a property grid can edit them together. The constructor builds
 * one wrapper per entity through CADImportFace.EntLowToEntity and sorts the entities into
 * TypeGroup objects keyed by their runtime type. A shared property shows a single value when every
 * member agrees, and "*Varies*" (or White for Color) when they differ or the collection is empty.
 * Setting a shared property writes it to every wrapper. The bounding properties are hidden from
 * the grid with Browsable(false).
 */
using System;
using System.Collections.Generic;
using CADImport;
using System.ComponentModel;
using CADImport.FaceModule;
using System.Drawing;

namespace CADImport
{
    /// <summary>
    /// A wrapper of the collection of CAD entities. Allows you to modify the shared
    /// properties of all entities at once and groups the entities by their type.
    /// </summary>
    public class ObjEntities : ObjEntity
    {
        CADEntityCollection allEntities;
        /// <summary>
        /// Kept parallel to allEntities: index i wraps allEntities[i].
        /// </summary>
        protected internal List<ObjEntity> objectList;
        /// <summary>
        /// Keyed by exact runtime type, so a subclass gets its own group rather than joining its
        /// base type's group.
        /// </summary>
        Dictionary<Type, App.CadWrappers.TypeGroup> typeGroups;

        [Browsable(false)]
        public override double Top
        {
            get
            {
                return base.Top;
            }
        }

        [Browsable(false)]
        public override double Bottom
        {
            get
            {
                return base.Bottom;
            }
        }

        [Browsable(false)]
        public override double Left
        {
            get
            {
                return base.Left;
            }
        }

        [Browsable(false)]
        public override double Right
        {
            get
            {
                return base.Right;
            }
        }

        [Browsable(false)]
        public override double Z1
        {
            get
            {
                return base.Z1;
            }
        }

        [Browsable(false)]
        public override double Z2
        {
            get
            {
                return base.Z2;
            }
        }
        string variesText = "*Varies*";

        /// <summary>
        /// Creates a wrapper of the CAD entities.
        /// </summary>
        /// <param name="entLst">List of entities.</param>
        public ObjEntities(CADEntityCollection entLst)
            : base(entLst)
        {
            allEntities = entLst;
            // Capacity is set to the entity count, since one wrapper is added per entity.
            objectList = new List<ObjEntity>(entLst.Count);
            typeGroups = new Dictionary<Type, App.CadWrappers.TypeGroup>();
            for (int i = 0; i < entLst.Count; i++)
            {
                objectList.Add(CADImportFace.EntLowToEntity(entLst[i]));
                Type typ = allEntities[i].GetType();
                if (typeGroups.ContainsKey(typ))
                {
                    typeGroups[typ].AddEntity(entLst[i]);
                }
                else
                {
                    // The first entity of each type creates the group; later ones of that type go
                    // through AddEntity above, so a collection holding three lines and one arc
                    // yields two groups with counts 3 and 1.
                    App.CadWrappers.TypeGroup group = new App.CadWrappers.TypeGroup(typ);
                    group.AddEntity(entLst[i]);
                    typeGroups.Add(typ, group);
                }
            }

        }
        internal App.CadWrappers.AllEntitiesGroup AllGroup
        {
            get
            {
                // A new group is built on every read, and its base constructor rebuilds all
                // wrappers and type groups for the collection each time.
                return new App.CadWrappers.AllEntitiesGroup(allEntities);
            }
        }
        public override string Color_type
        {
            get
            {
                // Agreement is checked on the raw entities' Color values, then the first wrapper's
                // Color_type text is shown. Two entities with equal Color show the first one's
                // text; an empty collection shows "*Varies*".
                if (ElementsColor())
                    return objectList[0].Color_type;
                return variesText;
            }
            set
            {
                for (int i = 0; i < objectList.Count; i++)
                    objectList[i].Color_type = value;
            }
        }

        public override string Line_weight
        {
            get
            {
                if (ElementLineWidth())
                    return objectList[0].Line_weight;
                return variesText;
            }
            set
            {
                foreach (ObjEntity wrapper in objectList)
                {
                    wrapper.Line_weight = value;
                }
            }
        }

        public override string Layer
        {
            get
            {
                // Agreement is tested on LowStrName, but the value shown is the first entity's
                // Layer.Name.
                if (ElementsLayer())
                    return allEntities[0].Layer.Name;
                return variesText;
            }
            set
            {
                foreach (ObjEntity wrapper in objectList)
                {
                    wrapper.Layer = value;
                }
            }
        }

        /// <summary>
        /// Compares every entity's layer with the first entity's. One entity gives true and none
        /// gives false, so an empty set reads as varying.
        /// </summary>
        bool ElementsLayer()
        {
            for (int i = 1; i < allEntities.Count; i++)
            {
                if (String.Compare(allEntities[0].Layer.LowStrName, allEntities[i].Layer.LowStrName) != 0)
                    return false;
            }
            return allEntities.Count > 0;
        }

        bool ElementsColor()
        {
            for (int i = 1; i < allEntities.Count; i++)
            {
                if (allEntities[i].Color != allEntities[0].Color)
                    return false;
            }
            return allEntities.Count > 0;
        }

        bool ElementLineWidth()
        {
            for (int i = 1; i < objectList.Count; i++)
            {
                // The comparison ignores case, so "Default" and "default" count as the same line
                // weight.
                if (String.Compare(objectList[0].Line_weight, objectList[i].Line_weight, true) != 0)
                    return false;
            }
            return objectList.Count > 0;
        }

        /// <summary>
        /// Compares the wrappers' Color values, unlike ElementsColor, which compares the raw
        /// entities' Color.
        /// </summary>
        bool ElementRGB()
        {
            for (int i = 1; i < objectList.Count; i++)
            {
                if (objectList[0].Color != objectList[i].Color)
                    return false;
            }
            return objectList.Count > 0;
        }

        internal List<App.CadWrappers.TypeGroup> Groups
        {
            get
            {
                // A fresh list is built on each read, so callers may change it without affecting
                // typeGroups, though the group objects themselves are shared.
                List<App.CadWrappers.TypeGroup> groups = new List<App.CadWrappers.TypeGroup>();
                foreach (KeyValuePair<Type, App.CadWrappers.TypeGroup> pair in typeGroups)
                {
                    groups.Add(pair.Value);
                }
                return groups;
            }
        }

        [Description("Gets a name of the entity."), Category("Common")]
        public string Name
        {
            get
            {
                return "Group entities";
            }
        }

        [Category("Specific"), Description("Gets a count of entities in list.")]
        public int Count_entities
        {
            get
            {
                if (allEntities == null)
                    return 0;
                return allEntities.Count;
            }
        }

        public override Color Color
        {
            get
            {
                if (ElementRGB())
                    return objectList[0].Color;
                // White stands for both "varies" and "no entities", so it cannot be told apart
                // from a group whose members are all white.
                return Color.White;
            }
            set
            {
                // Every wrapper receives the same color, so the next read returns it as the single
                // shared value as long as the wrappers then report equal colors.
                foreach (ObjEntity wrapper in objectList)
                {
                    wrapper.Color = value;
                }
            }
        }
    }
}
