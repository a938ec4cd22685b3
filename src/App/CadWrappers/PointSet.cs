/*
 * Pairs a numeric value and a byte with a collection of point collections, which the constructor
 * creates empty and Dispose hands to CADConst.DisposeObject.
 */
using System;

namespace App.CadWrappers
{
    [Serializable]
    internal class PointSet : IDisposable
    {
        public byte ComplexType;
        public double Value;
        public CADImport.CADCollection<CADImport.CADCollection<CADImport.DPoint>> Points;
        public PointSet(double value)
        {
            Points = new CADImport.CADCollection<CADImport.CADCollection<CADImport.DPoint>>();
            Value = value;
            ComplexType = 0;
        }
        public void Dispose()
        {
            CADImport.CADConst.DisposeObject(Points);
            // Clearing the field after release leaves later reads of Points seeing null instead of
            // the released collection.
            Points = null;
        }
    }
}
