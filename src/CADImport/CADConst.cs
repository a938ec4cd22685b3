using System;
using System.Globalization;

namespace CADImport
{
	/// <summary>
	/// Constants and helpers shared by the model.
	/// </summary>
	public static class CADConst
	{
		/// <summary>
		/// Number of points of a vertex: X, Y, Z and the bulge.
		/// </summary>
		public const int d = 4;
		/// <summary>
		/// Largest side, in pixels, of an exported raster image.
		/// </summary>
		public const int MaxRasterImageSize = 10000;
		public static NumberFormatInfo ciNumberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		public static CultureInfo culture = CultureInfo.InvariantCulture;
		public static char cslSharp = '#';

		/// <summary>
		/// Disposes the object when it is disposable; null is ignored.
		/// </summary>
		public static void DisposeObject(object obj)
		{
			IDisposable disposable = obj as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
	}
}
