using CADImport;

namespace App.CadWrappers
{
    /// <summary>
    /// CADImport.ObjEntity under the name the wrappers of this namespace use; it adds nothing of
    /// its own.
    /// </summary>
    internal class EntityWrapper : ObjEntity
    {
        internal EntityWrapper(CADEntity entity)
            : base(entity)
        {
        }
    }
}
