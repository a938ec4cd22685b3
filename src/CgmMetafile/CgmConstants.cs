/*
 * Gathers the fixed values for writing a CGM metafile: command words named after metafile
 * elements, word and count limits, the description text and the bounds of a scale multiplier.
 */
namespace CgmMetafile
{
	internal abstract class CgmConstants
	{
		public const ushort FillColor = 21219;
		public const ushort InteriorStyle = 21186;
		public const ushort EdgeVisibility = 21442;
		public const ushort EdgeColor = 21411;
		public const ushort LineType = 20546;
		public const ushort LineColor = 20611;
		public const ushort MaxWord = 32704;
		public const ushort MinWord = 65472;
		public const ushort MaxCntReal = 8176;
		public const ushort MaxCnt = 16368;
		public const ushort Polygon = 16639;
		public const ushort Rectangle = 16744;
		public const ushort PolyLine = 16447;
		public const ushort BeginMetafile = 33;
		public const ushort MetafileVersion = 4130;
		public const ushort MetafileDescription = 4191;
		public const string Description = "CADtoCGM";
		/// <summary>
		/// Set once when the type is first used, so it always matches the length of Description.
		/// </summary>
		public static readonly int DescriptionLen = Description.Length;
		public const ushort BeginPicture = 96;
		public const ushort BeginPictureBody = 128;
		public const ushort VDCType = 4194;
		public const ushort IntegerPrecision = 4226;
		public const ushort RealPrecision = 4262;
		public const ushort MaxVDCExtentReal = 4656;
		public const ushort ColorSelectionMode = 8258;
		/// <summary>
		/// Unlike its neighbours, this is a mutable static field, so any assignment changes the
		/// value for all code that reads it afterwards.
		/// </summary>
		public static ushort Background = 8419;
		public const ushort VDCExtentReal = 8400;
		public const ushort VDCIntegerPrecision = 12322;
		public const ushort VDCRealPrecision = 12358;
		public const ushort EndPicture = 160;
		public const ushort EndMetafile = 64;
		public const ushort DefWidth = 0;
		/// <summary>
		/// Holds the same number as MaxWord, but as a static readonly int rather than a ushort
		/// constant.
		/// </summary>
		public static readonly int MaxSize = 32704;
		public const ushort scaleMultiplierMin = 100;
		public const ushort scaleMultiplierMax = 10000;
	}
}
