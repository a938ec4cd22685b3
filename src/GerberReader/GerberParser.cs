/*
 * Turns parsed Gerber tokens into CAD entities in gbrImage.Converter. The Read methods update
 * shared state: start and end coordinates, arc centre offsets, the current D and G commands and
 * the selected aperture. AddNewCommandObject and the Add methods then act on that state. While
 * isAreaFill is set, lines and arcs are collected into areaBoundary, and AddPolygonAreaFill wraps
 * them in one polygon. Each entity made here is passed to Loads, given a handle from its hash code
 * and the current layer, added to Entities and reported through OnCreate.
 */
using System;
using System.IO;
using System.Drawing;

namespace GerberReader
{
	internal partial class GerberParser
	{
		private StreamReader sourceReader;
		private CADImport.GBR.GBRImage gbrImage;
		private int resultCode;

		private byte formatValue1;
		private byte formatValue2;
		private byte formatValue3;
		private byte formatValue4;
		private byte xIntegerDigits;
		private byte yIntegerDigits;
		private byte xDecimalDigits;
		private byte yDecimalDigits;

		private int stateValue;
		/// <summary>
		/// When false, AddArc and AddArcAperture choose the sign of each centre offset from the
		/// move direction and swap the start and end angles.
		/// </summary>
		private bool isMultiQuadrant;
		/// <summary>
		/// While set, AddLine and AddArc add curves to areaBoundary instead of creating entities,
		/// and both aperture methods fall back to them.
		/// </summary>
		private bool isAreaFill;

		private CADImport.CAD2DBoundaryList areaBoundary;
		private bool stateFlag;
        /// <summary>
        /// Current segment: each X or Y read moves that axis's old end into start before storing
        /// the new end.
        /// </summary>
        internal double startX;
        internal double startY;
        internal double endX;
        internal double endY;
        internal double centerOffsetX;
        internal double centerOffsetY;
        internal CADImport.GBR.DCommand currentDCommand;
        internal CADImport.GBR.Aperture currentAperture;
        internal CADImport.GBR.GCommand currentGCommand;
        internal bool hasPendingLine;
        internal bool hasPendingArc;
        internal float pendingScale;
        internal float pendingWidth;
        internal bool isFlashed;
        internal bool isDrawing;
        internal CADImport.CADLayer currentLayer;
        internal bool isMirrored;
        internal int stepRepeatX;
        internal int stepRepeatY;
        internal int stepDistanceX;
        internal int stepDistanceY;
        internal int repeatCount;
        public GerberParser(StreamReader reader, CADImport.GBR.GBRImage imgGBR)
		{
			if (sourceReader != null)
			{
				try
				{
					sourceReader.Close();
				}
				catch (Exception ex)
				{
				}
				finally
				{
					sourceReader = null;
				}
			}

			// Every entity built by the Add methods goes into gbrImage.Converter.
			sourceReader = reader;
			gbrImage = imgGBR;
		}

		/// <summary>
		/// Codes 1 to 3 pick the D01 to D03 operations. Any other number selects an aperture: 10
		/// looks up the key "D10" in gbrImage.caq. An absent key leaves currentAperture null, so
		/// the Add methods then make plain, untagged entities and no filled outlines.
		/// </summary>
		public void ReadDCommand(string val)
		{
			int num = eid(val);
			switch (num)
			{
			case 1:
				currentDCommand = CADImport.GBR.DCommand.D01;
				return;
			case 2:
				currentDCommand = CADImport.GBR.DCommand.D02;
				return;
			case 3:
				currentDCommand = CADImport.GBR.DCommand.D03;
				return;
			}
			currentDCommand = CADImport.GBR.DCommand.SelectByAd;

			string name = String.Format(
			  "D{0}", num
			);

			if (gbrImage.caq.ContainsKey(name))
			{
				currentAperture = (CADImport.GBR.Aperture)gbrImage.caq[name];
				return;
			}

			currentAperture = null;
		}

		/// <summary>
		/// Any G code not listed sets G01 as the current command.
		/// </summary>
		public void ReadGCommand(string val)
		{
			byte num = hqb(val);

			switch (num)
			{
			case 1:
				currentGCommand = CADImport.GBR.GCommand.G01;
				return;
			case 2:
				currentGCommand = CADImport.GBR.GCommand.G02;
				return;
			case 3:
				currentGCommand = CADImport.GBR.GCommand.G03;
				return;
			case 10:
				currentGCommand = CADImport.GBR.GCommand.G10;
				return;
			case 11:
				currentGCommand = CADImport.GBR.GCommand.G12;
				return;
			case 36:
				currentGCommand = CADImport.GBR.GCommand.G36;
				return;
			case 37:
				currentGCommand = CADImport.GBR.GCommand.G37;
				return;
			case 74:
				currentGCommand = CADImport.GBR.GCommand.G74;
				return;
			case 75:
				currentGCommand = CADImport.GBR.GCommand.G75;
				return;
			}
			currentGCommand = CADImport.GBR.GCommand.G01;
		}

		public void ReadXValue(string val)
		{
			// With gbrImage.cam set, the value is added to the previous end: endX 5 and a value of
			// 2 give startX 5 and endX 7. Without it, endX becomes 2.
			startX = endX;
			double num = ReadRealValue(val, xDecimalDigits, xIntegerDigits);
			if (gbrImage.cam)
			{
				endX = startX + num;
				return;
			}
			endX = num;
		}

		public void ReadYValue(string val)
		{
			startY = endY;
			double num = ReadRealValue(val, yDecimalDigits, yIntegerDigits);
			if (gbrImage.cam)
			{
				endY = startY + num;
				return;
			}
			endY = num;
		}

		/// <summary>
		/// Unlike X and Y, the offset is stored as read, whatever gbrImage.cam says.
		/// </summary>
		public void ReadIValue(string val)
		{
			double num = ReadRealValue(val, xDecimalDigits, xIntegerDigits);
			centerOffsetX = num;
		}

		public void ReadJValue(string val)
		{
			double num = ReadRealValue(val, yDecimalDigits, yIntegerDigits);
			centerOffsetY = num;
		}

		public double ReadRealValue(string val, byte dec, byte num)
		{
			int val2 = eid(val);
			return ConvertToRealValue(val2, dec, num);
		}

		/// <summary>
		/// With gbrImage.cal set, the integer is divided by 10 to the power dec; otherwise it is
		/// multiplied by it. With gbrImage.can set, the result is then scaled by 25.4. For example,
		/// 12345 with dec 4 and both flags set gives 1.2345, then 31.3563.
		/// </summary>
		public double ConvertToRealValue(int val, byte dec, byte num)
		{
			double num2 = val;
			if (gbrImage.cal)
			{
				num2 /= Math.Pow(10.0, dec);
			}
			else
			{
				num2 *= Math.Pow(10.0, dec);
			}
			if (gbrImage.can)
			{
				num2 *= GerberGeometry.inchConst;
			}
			return num2;
		}

		/// <summary>
		/// D01 passes the current G command to ehr and then calls eih. D02 only calls eih. D03
		/// passes the end point to eii and then calls eih. Any other D command skips all three,
		/// while ehs gets the G command in every case.
		/// </summary>
		public void AddNewCommandObject()
		{
			switch (currentDCommand)
			{
			case CADImport.GBR.DCommand.D01:
				ehr(currentGCommand);
				eih();
				break;
			case CADImport.GBR.DCommand.D02:
				eih();
				break;
			case CADImport.GBR.DCommand.D03:
				eii(endX, endY);
				eih();
				break;
			}
            
			ehs(currentGCommand);
		}

		/// <summary>
		/// Falls back to AddLine when no aperture is selected, an area fill is open or gbrImage.cat
		/// is false. Otherwise it adds a filled band around the stroke and still calls AddLine, so
		/// the centre line, taken from the unmodified start and end fields, is added too.
		/// </summary>
		public void AddLineAperture(float scale)
		{
			if (currentAperture == null || isAreaFill || !gbrImage.cat)
			{
				AddLine(scale);
				return;
			}
			CADImport.CAD2DPoint cAD2DPoint = new CADImport.CAD2DPoint(
				endX * (double)scale, 
				endY * (double)scale
			);

			CADImport.CAD2DPoint cAD2DPoint2 = new CADImport.CAD2DPoint(
				startX * (double)scale, 
				startY * (double)scale
			);

			double num;
			double num2 = 0.0;
			if (currentAperture.type == CADImport.GBR.ApertureType.Rectangle)
			{
				// A rectangle's half sizes push start and end outward along the stroke. For end
				// (10,0), start (0,0), GetAngle giving 180 degrees and values 2 by 1: num5 is -1
				// and num6 is 0, so start becomes (-1,0) and end (11,0).
				num = (double)currentAperture.values[0] / 2.0;
				num2 = (double)currentAperture.values[1] / 2.0;
				double angle = CADImport.CAD2DPoint.GetAngle(cAD2DPoint, cAD2DPoint2) * (Math.PI / 180.0);
				double num3 = Math.Sin(angle);
				double num4 = Math.Cos(angle);
				double num5 = num * num4;
				double num6 = num2 * num3;
				cAD2DPoint2.Y += num6;
				cAD2DPoint.Y -= num6;
				cAD2DPoint2.X += num5;
				cAD2DPoint.X -= num5;
			}
			else
			{
				// The entry must be a boxed double, or the unboxing cast throws.
				num = (double)currentAperture.values[0] / 2.0;
				ehs(cAD2DPoint, cAD2DPoint2);
			}
			// The band's half-width is always the first value halved; a rectangle's second value
			// only lengthens the stroke.
			CADImport.CAD2DPoint[] parallelPoint = GerberGeometry.GetParallelPoint(
				num, cAD2DPoint2, cAD2DPoint
			);
            
			CADImport.CADCurvePolygon cADCurvePolygon = new CADImport.CADCurvePolygon();
			CADImport.CAD2DBoundaryList cAD2DBoundaryList = new CADImport.CAD2DBoundaryList();
			cADCurvePolygon.BoundaryData.Add(cAD2DBoundaryList);
			cAD2DBoundaryList.BoundaryType = 7;
			
			cAD2DBoundaryList.Add(
			  (CADImport.CAD2DCurve)GerberGeometry.ejb(parallelPoint, true)
			);
			
			cADCurvePolygon.Color = CADImport.CADConst.clByLayer;

			gbrImage.Converter.Loads(cADCurvePolygon);

			cADCurvePolygon.Handle = (ulong)cADCurvePolygon.GetHashCode();
			cADCurvePolygon.Layer = currentLayer;
			
			gbrImage.Converter.Entities.Add(cADCurvePolygon);
			gbrImage.Converter.OnCreate(cADCurvePolygon);
			AddLine(scale);
		}
        
		/// <summary>
		/// Places the point at endX and endY without any scale factor.
		/// </summary>
		public void AddPoint()
		{
			CADImport.CADPoint cADPoint = new AperturePoint();
			cADPoint.Color = CADImport.CADConst.clByLayer;
			cADPoint.Point = new CADImport.DPoint(endX, endY, 0.0);
			cADPoint.LineWeight = 0.1;

			gbrImage.Converter.Loads(cADPoint);

			cADPoint.Handle = (ulong)cADPoint.GetHashCode();
			cADPoint.Layer = currentLayer;
			if (currentAperture != null)
			{
				((AperturePoint)cADPoint).nameAperture = currentAperture.name;
			}
			
			gbrImage.Converter.Entities.Add(cADPoint);
			gbrImage.Converter.OnCreate(cADPoint);
		}

		public void AddLine(float scale)
		{
			CADImport.CAD2DPoint pt;
			CADImport.CAD2DPoint pt2;

			if (isAreaFill)
			{
				pt = new CADImport.CAD2DPoint(
					startX * (double)scale, startY * (double)scale
				);
				pt2 = new CADImport.CAD2DPoint(
					endX * (double)scale, endY * (double)scale
				);
				areaBoundary.Add((CADImport.CAD2DCurve)GerberGeometry.ejb(pt, pt2));
				return;
			}

			CADImport.CADLine cADLine = new ApertureLine();
			cADLine.Color = CADImport.CADConst.clByLayer;
			cADLine.Point = new CADImport.DPoint(
				startX * (double)scale, startY * (double)scale, 0.0
			);
			cADLine.Point1 = new CADImport.DPoint(
				endX * (double)scale, endY * (double)scale, 0.0
			);
			
			cADLine.LineWeight = 0.1;
			gbrImage.Converter.Loads(cADLine);
			
			cADLine.Handle = (ulong)cADLine.GetHashCode();
			cADLine.Layer = currentLayer;
			
			if (currentAperture != null)
			{
				((ApertureLine)cADLine).nameAperture = currentAperture.name;
			}
			
			gbrImage.Converter.Entities.Add(cADLine);
			gbrImage.Converter.OnCreate(cADLine);
		}

		public void AddArc(bool clockwise)
		{
			CADImport.DPoint p = new CADImport.DPoint(
				startX + centerOffsetX, startY + centerOffsetY, 0.0
			);

			// Applies the offsets with a sign chosen from the move direction. For start (10,0),
			// end (0,10), I 10 and J 0, the first case applies, so the centre X becomes 10+10-20,
			// giving centre (0,0) and radius 10.
			if (!isMultiQuadrant)
			{
				if (startY <= endY && startX > endX)
				{
					p.X -= 2.0 * centerOffsetX;
				}
				else if (startY >= endY && startX > endX)
				{
					p.Y -= 2.0 * centerOffsetY;
				}
				else if (!(startY > endY) || !(startX <= endX))
				{
					if (startY < endY && startX <= endX)
					{
						p.X -= 2.0 * centerOffsetX;
					}
				}
			}
            CADImport.DPoint p2 = new CADImport.DPoint(startX, startY, 0.0);
            CADImport.DPoint p3 = new CADImport.DPoint(endX, endY, 0.0);
			double angle = CADImport.DPoint.GetAngle(p, p2);
			double angle2 = CADImport.DPoint.GetAngle(p, p3);

			// Because of this swap, a clockwise arc starts at the start point's angle in
			// single-quadrant mode, but at the end point's angle in multi-quadrant mode.
			if (!isMultiQuadrant)
			{
				double num = angle;
				angle = angle2;
				angle2 = num;
			}

			double num2 = Math.Sqrt(CADImport.CADMath.Sqr(centerOffsetX) + CADImport.CADMath.Sqr(centerOffsetY));
			CADImport.CAD2DPoint pt;
			if (isAreaFill)
			{
				pt = new CADImport.CAD2DPoint(
					p.X, p.Y
				);
				areaBoundary.Add((CADImport.CAD2DCurve)GerberGeometry.ejb(
					num2, pt, clockwise ? angle2 : angle, clockwise ? angle : angle2
				));
				centerOffsetX = 0.0;
				centerOffsetY = 0.0;
				return;
			}

			CADImport.CADArc cADArc = new ApertureArc();
			cADArc.Radius = num2;
			cADArc.Point = p;
			
			if (!isMultiQuadrant)
			{
				if (clockwise)
				{
					cADArc.StartParam = angle2;
					cADArc.EndParam = angle;
				}
				else
				{
					cADArc.StartParam = angle;
					cADArc.EndParam = angle2;
				}
			}
			else if (clockwise)
			{
				cADArc.StartParam = angle2;
				cADArc.EndParam = angle;
			}
			else
			{
				cADArc.StartParam = angle;
				cADArc.EndParam = angle2;
			}
			cADArc.Color = CADImport.CADConst.clByLayer;

			gbrImage.Converter.Loads(cADArc);

			cADArc.Handle = (ulong)cADArc.GetHashCode();
			cADArc.Layer = currentLayer;
			if (currentAperture != null)
			{
				((ApertureArc)cADArc).nameAperture = currentAperture.name;
			}
            
			gbrImage.Converter.Entities.Add(cADArc);
			gbrImage.Converter.OnCreate(cADArc);
			centerOffsetX = 0.0;
			centerOffsetY = 0.0;
		}

		/// <summary>
		/// Falls back to AddArc under the same conditions as AddLineAperture. Otherwise it outlines
		/// the stroke as two concentric arcs joined by straight lines at both ends. The arc radii
		/// are the radius minus and plus half the first aperture value, so radius 10 with a value
		/// of 2 gives arcs of 9 and 11.
		/// </summary>
		public void AddArcAperture(bool clockwise)
		{
			if (currentAperture == null || isAreaFill || !gbrImage.cat)
			{
				AddArc(clockwise);
				return;
			}

			CADImport.CADCurvePolygon cADCurvePolygon = new CADImport.CADCurvePolygon();
			CADImport.CAD2DBoundaryList cAD2DBoundaryList = new CADImport.CAD2DBoundaryList();
			cADCurvePolygon.BoundaryData.Add(cAD2DBoundaryList);
			cAD2DBoundaryList.BoundaryType = 1;

			CADImport.CAD2DPoint pt = new CADImport.CAD2DPoint(startX + centerOffsetX, startY + centerOffsetY);
			// The center is mirrored by quadrant as in AddArc.
			if (!isMultiQuadrant)
			{
				if (startX > endX && startY > endY)
					pt.Y -= 2.0 * centerOffsetY;
				else if (startX > endX || startY < endY)
					pt.X -= 2.0 * centerOffsetX;
			}
			double num = (double)currentAperture.values[0] / 2.0;
			CADImport.CAD2DPoint pt2 = new CADImport.CAD2DPoint(startX, startY);
			CADImport.CAD2DPoint pt3 = new CADImport.CAD2DPoint(endX, endY);
			double startParam = CADImport.CAD2DPoint.GetAngle(pt, pt2);
			double endParam = CADImport.CAD2DPoint.GetAngle(pt, pt3);
			double num2 = Math.Sqrt(CADImport.CADMath.Sqr(centerOffsetX) + CADImport.CADMath.Sqr(centerOffsetY));
			// As in AddArc: single-quadrant mode swaps the start and end angles, and a clockwise
			// arc swaps them (back).
			if (!isMultiQuadrant != clockwise)
			{
				double num3 = startParam;
				startParam = endParam;
				endParam = num3;
			}
			CADImport.CAD2DArc cAD2DArc = GerberGeometry.ejb(num2 - num, pt, startParam, endParam);
			cAD2DBoundaryList.Add((CADImport.CAD2DCurve)cAD2DArc);
			CADImport.CAD2DPoint startPoint = cAD2DArc.StartPoint;
			CADImport.CAD2DPoint endPoint = cAD2DArc.EndPoint;
			cAD2DArc = GerberGeometry.ejb(num2 + num, pt, startParam, endParam);
			cAD2DBoundaryList.Add((CADImport.CAD2DCurve)cAD2DArc);
			CADImport.CAD2DPoint startPoint2 = cAD2DArc.StartPoint;
			CADImport.CAD2DPoint endPoint2 = cAD2DArc.EndPoint;
			cAD2DBoundaryList.Add(
			  (CADImport.CAD2DCurve)GerberGeometry.ejb(startPoint, startPoint2)
			);

			cAD2DBoundaryList.Add(
			  (CADImport.CAD2DCurve)GerberGeometry.ejb(endPoint, endPoint2)
			);

			cADCurvePolygon.Color = CADImport.CADConst.clByLayer;
			
			gbrImage.Converter.Loads(cADCurvePolygon);

			cADCurvePolygon.Handle = (ulong)cADCurvePolygon.GetHashCode();
			cADCurvePolygon.Layer = currentLayer;
			
			gbrImage.Converter.Entities.Add(cADCurvePolygon);
			gbrImage.Converter.OnCreate(cADCurvePolygon);
			// Besides the polygon, the end points go to ehs and the arc's radius, centre and
			// angles go to ehr before the offsets are cleared.
			ehs(pt2, pt3);
			ehr(num2, pt, startParam, endParam);
			centerOffsetX = 0.0;
			centerOffsetY = 0.0;
		}

		/// <summary>
		/// Turns the curves that AddLine and AddArc collected in areaBoundary while isAreaFill was
		/// set into one filled polygon.
		/// </summary>
		public void AddPolygonAreaFill()
		{
			CADImport.CADCurvePolygon cADCurvePolygon = new CADImport.CADCurvePolygon();
			cADCurvePolygon.BoundaryData.Add(areaBoundary);
			cADCurvePolygon.Color = CADImport.CADConst.clByLayer;
			
			gbrImage.Converter.Loads(cADCurvePolygon);

			cADCurvePolygon.Handle = (ulong)cADCurvePolygon.GetHashCode();
			cADCurvePolygon.Layer = currentLayer;

			gbrImage.Converter.Entities.Add(cADCurvePolygon);
			gbrImage.Converter.OnCreate(cADCurvePolygon);
		}
	}
}
