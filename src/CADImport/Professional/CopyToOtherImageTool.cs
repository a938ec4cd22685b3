/*
 * Copies CAD entities into the target image held by the tool. CopyEntity wraps one entity in a
 * collection and goes through CopyEntities, which clones each entry with an EntityCopier into the
 * target's converter. CloneBlockrecords hands block-record entries over from a source image.
 */
using System.Collections.Generic;
using CADImport.FaceModule;
using Editing;

namespace CADImport.Professional
{
    /// <summary>
    /// Copies entities into the image given to the constructor.
    /// </summary>
    public class CopyToOtherImageTool : Tool
    {
        #region [.Settings.]

        private CADImage _targetImage;

        #endregion [.Settings.]

        public CopyToOtherImageTool(CADImage image)
            : base(image, null)
        {
            _targetImage = image;
        }

        public override bool ActivateTool()
        {
            return !(_targetImage == null);
        }

        /// <summary>
        /// Each block-record entity of the source image is passed as it is to the target's
        /// block-record section; this method makes no clone of its own.
        /// </summary>
        public void CloneBlockrecords(CADImage baseCadImage)
        {
            CADGroup brs = baseCadImage.Converter.GetSection(ConvSection.BlockRecords);
            foreach (CADEntity entity in brs.Entities)
            {
                _targetImage.Converter.GetSection(ConvSection.BlockRecords).AddEntity(entity);
            }
        }

        /// <summary>
        /// Returns an empty list when there is no target or nothing to copy; otherwise it returns
        /// one clone per input, in input order.
        /// </summary>
        public List<CADEntity> CopyEntities(CADEntityCollection entsToCopy, bool copyXData = false)
        {
            List<CADEntity> resultEntitiesCollection = new List<CADEntity>();

            if (_targetImage != null && entsToCopy.Count > 0)
            {
                EntityCopier cloneTool = new EntityCopier(_targetImage, null);

                foreach (CADEntity entry in entsToCopy)
                {
                    resultEntitiesCollection.Add(cloneTool.CloneEntity(entry, _targetImage.Converter, null, copyXData));
                }
            }

            return resultEntitiesCollection;
        }

        /// <summary>
        /// Returns null only when CopyEntities produced nothing, for example when the target image
        /// is null.
        /// </summary>
        public CADEntity CopyEntity(CADEntity entity, bool copyXData = false)
        {
            CADEntityCollection es = new CADEntityCollection();
            es.Add(entity);
            var res = CopyEntities(es, copyXData);
            if (res != null && res.Count > 0)
            {
                return res[0];
            }
            return null;
        }
    }
}
