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
		/// Number of decimals that values shown in a property grid are rounded to.
		/// </summary>
		public const int RoundDigits = 4;
		/// <summary>
		/// Largest side, in pixels, of an exported raster image.
		/// </summary>
		public const int MaxRasterImageSize = 10000;
		public static NumberFormatInfo ciNumberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		public static CultureInfo culture = CultureInfo.InvariantCulture;
		public static char HashChar = '#';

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
