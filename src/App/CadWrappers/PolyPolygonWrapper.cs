/*
 * Wraps a CADPolyPolygon and adds nothing beyond what EntityWrapper provides.
 */
using CADImport;
using CADImport.FaceModule;

namespace App.CadWrappers
{
    internal class PolyPolygonWrapper : EntityWrapper
    {
        internal PolyPolygonWrapper(CADPolyPolygon ent)
            : base(ent)
        {
        }

    }
}
