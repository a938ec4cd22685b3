using System;

namespace CADImport
{
	/// <summary>
	/// A 4 x 3 transform: rows 0 to 2 are the images of the X, Y and Z axes, row 3 the offset.
	/// The values live in one shared array, so copies of a matrix change together until Clone;
	/// a matrix never written (default) is the identity.
	/// </summary>
	[Serializable]
	public struct CADMatrix : ICloneable
	{
		private double[,] m;

		private static double[,] Identity()
		{
			return new double[4, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 }, { 0, 0, 0 } };
		}

		public double this[int row, int col]
		{
			get { return m == null ? Identity()[row, col] : m[row, col]; }
			set
			{
				if (m == null)
					m = new double[4, 3];
				m[row, col] = value;
			}
		}

		/// <summary>
		/// Sets the offset row of the matrix to the given point.
		/// </summary>
		public static void MatOffset(CADMatrix matrix, DPoint offset)
		{
			for (int i = 0; i < 3; i++)
				matrix[3, i] = offset[i];
		}

		public DPoint PtXMat(DPoint p)
		{
			double[,] a = m ?? Identity();
			DPoint result = new DPoint();
			for (int i = 0; i < 3; i++)
				result[i] = p.X * a[0, i] + p.Y * a[1, i] + p.Z * a[2, i] + a[3, i];
			return result;
		}

		public object Clone()
		{
			CADMatrix result = new CADMatrix();
			result.m = (double[,])(m ?? Identity()).Clone();
			return result;
		}
	}
}
