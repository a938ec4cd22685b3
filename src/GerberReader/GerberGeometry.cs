using System;

namespace GerberReader
{
	internal abstract partial class GerberGeometry
	{
		public const char ParameterSeparation = '%';
		public const char LeadingZeroes = 'L';
		public const char TrailingZeroes = 'T';
		public const char AbsoluteCoordinate = 'A';
		public const char IncrementalCoordinate = 'I';
		public const char NLimit = 'N';
		public const char GLimit = 'G';
		public const char DLimit = 'D';
		public const char MLimit = 'M';
		public const char XVal = 'X';
		public const char YVal = 'Y';
		public const char IVal = 'I';
		public const char JVal = 'J';
		public const char One = '1';
		public const char Zero = '0';
		public const char AAxis = 'A';
		public const char BAxis = 'B';
		public const char DarkPolarity = 'D';
		public const char EndCommand = 'M';
		public const char DCommand = 'D';
		public const char GCommand = 'G';
		public const char EndBlock = '*';
		/// <summary>
		/// Millimetres per inch; ConvertToRealValue multiplies values by it when gbrImage.can is
		/// set.
		/// </summary>
		public const double inchConst = 25.4;
		public const char ApertureCircle = 'C';
		public const char ApertureObround = 'O';
		public const char ApertureRectangle = 'R';
		public const char ApertureRegularPolygon = 'P';
		/// <summary>
		/// Two-letter parameter codes, matched inside blocks bounded by ParameterSeparation.
		/// </summary>
		public const string FormatStatement = "FS";
		public const string ModeParameter = "MO";
		public const string InchMode = "IN";
		public const string MillimeterMode = "MM";
		public const string MirrorImage = "MI";
		public const string ScaleFactor = "SF";
		public const string ImagePolarity = "IP";
		public const string PositivePolarity = "POS";
		public const string LayerName = "LN";
		public const string StepAndRepeat = "SR";
		public const string ImageRotation = "IR";
		public const string RotateObject = "RO";
		public const string ApertureDefinition = "AD";
		public const string LayerPolarity = "LP";


        /// <summary>
        /// Returns the four corners of a band of half-width halfWidth around the segment p0 to p1: both
        /// ends moved along the normal, then back on the other side, so the points go around the
        /// outline in order.
        /// </summary>
        public static CADImport.CAD2DPoint[] GetParallelPoint(
          double halfWidth, CADImport.CAD2DPoint p0, CADImport.CAD2DPoint p1
        )
		{
			double angle = CADImport.CAD2DPoint.GetAngle(
			  p0, p1
			);

			// GetAngle gives degrees; adding 90 turns that into the segment's normal before the
			// conversion to radians. For p0 (0,0), p1 (10,0) at 0 degrees and halfWidth 1, the
			// normal is 90 degrees, so dx is about 0 and dy is 1, giving (0,1), (10,1), (10,-1),
			// (0,-1).
			angle = (Math.PI / 180) * (angle + 90.0);
			double sin = Math.Sin(angle);
			double cos = Math.Cos(angle);
			double dx = halfWidth * cos;
			double dy = halfWidth * sin;
			return new CADImport.CAD2DPoint[4]
			{
				new CADImport.CAD2DPoint(p0.X + dx, p0.Y + dy),
				new CADImport.CAD2DPoint(p1.X + dx, p1.Y + dy),
				new CADImport.CAD2DPoint(p1.X - dx, p1.Y - dy),
				new CADImport.CAD2DPoint(p0.X - dx, p0.Y - dy)
			};
		}
        
		public static CADImport.DPoint[] GetParallelPoint(
		   double halfWidth, CADImport.DPoint p0, CADImport.DPoint p1
		)
		{
			double angle = CADImport.DPoint.GetAngle(p0, p1);

			angle = (Math.PI / 180) * (angle + 90.0);
			double sin = Math.Sin(angle);
			double cos = Math.Cos(angle);
			double dx = halfWidth * cos;
			double dy = halfWidth * sin;

			return new CADImport.DPoint[4]
			{
				new CADImport.DPoint(p0.X + dx, p0.Y + dy, 0.0),
				new CADImport.DPoint(p1.X + dx, p1.Y + dy, 0.0),
				new CADImport.DPoint(p1.X - dx, p1.Y - dy, 0.0),
				new CADImport.DPoint(p0.X - dx, p0.Y - dy, 0.0)
			};
		}
	}
}
