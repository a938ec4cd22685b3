/*
 * ByteStreamEntity subclass holding a point array, an index list and array, and three counters.
 * The constructor creates an empty index list and zeroes the counters, leaving both arrays null.
 */
using System.Collections.Generic;
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class PointArrayReader : ByteStreamEntity
    {
        private DPoint[] points;

        private List<int> indices;
        private int[] indexArray;

        private int pointCount;
        private int indexCount;
        private int currentIndex;

        public PointArrayReader()
        {
            indices = new List<int>();
            pointCount = 0;
            indexCount = 0;
            currentIndex = 0;
        }
    }
}
