using System;
using CADImport.FaceModule;

namespace Editing {
    internal partial class EntityCopier {
        /// <summary>
        /// Takes the target of the copies: a CADImage (its converter) or a CADConverter.
        /// </summary>
        private void Initialize(object source) {
            image = source as CADImport.CADImage;
            converter = image != null ? image.Converter : (CADImport.CADConverter)source;
        }

        /// <summary>
        /// The target's dimension style of this name, or a copy of it put into the target's
        /// dimension styles.
        /// </summary>
        internal CADImport.CADDimensionStyle Copy(CADImport.CADDimensionStyle dimStyle) {
            return CopyNamed(dimStyle, ConvSection.DimStyles);
        }

        /// <summary>
        /// Puts a copy of the entity into the target's entities and loads it there. The model keeps
        /// no extended data, so copyXData has nothing to copy.
        /// </summary>
        internal CADImport.CADEntity Copy(CADImport.CADEntity entity, bool copyXData) {
            CADImport.CADEntity copy = CopyOf(entity);
            converter.Entities.Add(copy);
            converter.Loads(copy);
            return copy;
        }

        internal CADImport.CADEntity CloneEntity(CADImport.CADEntity entity, CADImport.CADConverter dest, EntityCopyContext context, bool copyXData) {
            return CreateCopyConv(entity, dest, context, copyXData);
        }

        /// <summary>
        /// A copy of the entity, of the same type, that belongs to the target.
        /// </summary>
        private CADImport.CADEntity CopyOf(CADImport.CADEntity entity) {
            CADImport.CADEntity copy = (CADImport.CADEntity)Activator.CreateInstance(entity.GetType());
            copy.AssignEntity(entity);
            Adopt(copy);
            return copy;
        }

        /// <summary>
        /// Gives a copy made by AssignEntity a handle of the target and the target's own layer, line
        /// type, text styles and block; the parts of a group, which AssignEntity shares with the
        /// source, are replaced by copies.
        /// </summary>
        private void Adopt(CADImport.CADEntity copy) {
            converter.OnCreate(copy);
            copy.Layer = CopyNamed(copy.Layer, ConvSection.Layers);
            copy.LineType = CopyNamed(copy.LineType, ConvSection.LTypes);
            CADImport.CADLineType lineType = copy as CADImport.CADLineType;
            if (lineType != null)
                foreach (CADImport.LTypeElementStruct element in lineType.Elements)
                    element.Style = CopyNamed(element.Style, ConvSection.Styles);
            CADImport.CADText text = copy as CADImport.CADText;
            if (text != null)
                text.Style = CopyNamed(text.Style, ConvSection.Styles);
            CADImport.CADInsert insert = copy as CADImport.CADInsert;
            if (insert != null) {
                insert.Block = CopyNamed(insert.Block, ConvSection.Blocks);
                foreach (CADImport.CADEntity attrib in insert.Attribs)
                    Adopt(attrib);
            }
            CADImport.CADPolyLine poly = copy as CADImport.CADPolyLine;
            if (poly != null)
                foreach (CADImport.CADEntity vertex in poly.Vertexes)
                    Adopt(vertex);
            CADImport.CADGroup group = copy as CADImport.CADGroup;
            if (group != null) {
                CADImport.CADEntity[] parts = group.Entities.ToArray();
                group.Entities.Clear();
                foreach (CADImport.CADEntity part in parts)
                    group.AddEntity(CopyOf(part));
            }
        }

        /// <summary>
        /// The target's item of the same name (the case does not count) in the section, or a copy
        /// of the item put there.
        /// </summary>
        private T CopyNamed<T>(T item, ConvSection section) where T : CADImport.CADEntity {
            if (item == null)
                return null;
            CADImport.CADSection table = converter.GetSection(section);
            foreach (CADImport.CADEntity entity in table.Entities)
                if (entity is T && string.Compare(NameOf(entity), NameOf(item), StringComparison.OrdinalIgnoreCase) == 0)
                    return (T)entity;
            T copy = (T)Activator.CreateInstance(item.GetType());
            copy.AssignEntity(item);
            // Put in the table first, so that an item that refers to itself finds its copy.
            table.AddEntity(copy);
            Adopt(copy);
            return copy;
        }

        private static string NameOf(CADImport.CADEntity item) {
            CADImport.CADBlock block = item as CADImport.CADBlock;
            return block != null ? block.Name : ((CADImport.CADPenTableItem)item).Name;
        }
    }
}
