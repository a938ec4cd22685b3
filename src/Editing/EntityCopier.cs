/*
 * Copies drawing objects into another converter. Each helper builds a fresh copier bound to the
 * destination and passes the object to its Copy overload, so no state carries over between calls.
 */
using System.IO.Compression;
using CADImport;

namespace Editing {
    /// <summary>
    /// Копирует объекты чертежа в другой конвертер
    /// </summary>
    internal partial class EntityCopier {
        private CADImport.CADImage image;
        private CADImport.CADConverter converter;
        private int counter;
        private EntityCopyContext context;

        /// <summary>
        /// A null source skips Initialize and leaves the other fields unset, but the copy context
        /// is stored either way.
        /// </summary>
        internal EntityCopier(object source, EntityCopyContext copyContext = null) {
            context = copyContext;
            if (source != null) {
                Initialize(source);
            }
        }

        public CADImport.CADDimensionStyle CreateCopyDimStyle(CADImport.CADDimensionStyle aDimStyle, CADImport.CADConverter aDest) {
            // The new copier gets no copy context, so its context stays null.
            return new EntityCopier(aDest).Copy(aDimStyle);
        }

        public CADImport.CADEntity CreateCopyConv(CADImport.CADEntity aEnt, CADImport.CADConverter aDest, EntityCopyContext aCopyContext, bool copyXData) {
            // aCopyContext becomes the new copier's context.
            return new EntityCopier(aDest, aCopyContext).Copy(aEnt, copyXData);
        }
    }
}
