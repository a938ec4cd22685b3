/*
 * GroupCodeRecordBase subclass holding polyline vertices, bulges, widths, flags, elevation and
 * thickness. Its AddRecord override accepts no group code.
 */
using System.Collections.Generic;
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class PolylineVertexReader : GroupCodeRecordBase
    {
        private List<DPoint> vertices;
		private bool isClosed;
		private bool isPlinegen;
		private double startWidth;
		private double endWidth;
		private DPoint currentVertex;
		private int vertexFlags;
		private List<double> bulges;
		private bool hasElevation;
		/// <summary>
		/// Start as NaN rather than 0.0. Every comparison with NaN is false, so a test such as
		/// elevation == 0 fails until a value is assigned.
		/// </summary>
		private double elevation = double.NaN;
		private double thickness = double.NaN;
		
		public PolylineVertexReader()
		{
			vertices = new List<DPoint>();
			bulges = new List<double>();
		}

        /// <summary>
        /// Returns false without calling the base, so nothing reaches the inherited record list.
        /// </summary>
        protected override bool AddRecord(int code, GroupCodeReader reader)
        {
            return false;
        }
    }
}
