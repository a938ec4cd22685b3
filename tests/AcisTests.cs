/*
 * Checks that binary solid data loads into a region, and that a multi-polygon builds its outline.
 * Test data is written as readable text records, which Sab turns into a binary stream. Load then
 * loads that stream into a region carrying a red colour and a dashed line type. Near compares the
 * resulting entities with hand-computed world coordinates. The multi-polygon tests check the
 * outline's orientation and offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using CADImport;
using Xunit;

namespace Tests
{
	public class AcisTests
	{
		// The point at 135 degrees on the ellipse about (1,1) with major axis (2,0) and ratio 0.5.
		static readonly string P135 = (1 - Math.Sqrt(2)).ToString("R", CultureInfo.InvariantCulture) + "," +
			(1 + Math.Sqrt(0.5)).ToString("R", CultureInfo.InvariantCulture) + ",0";

		// A body turned a quarter about Z and moved by (10,20): a triangle face, and a face bounded by
		// an elliptic arc (0 to 135 degrees) and a cubic intcurve back to the arc's start.
		static readonly string[] Solid =
		{
			"body $-1 -1 $-1 $1 $-1 $2 #",
			"lump $-1 -1 $-1 $-1 $3 $0 #",
			"transform $-1 -1 (0,1,0) (-1,0,0) (0,0,1) (10,20,0) 1.0 #",
			"shell $-1 -1 $-1 $-1 $-1 $4 $-1 $1 #",
			"face $-1 -1 $-1 $22 $5 $3 $-1 $21 forward single #",
			"loop $-1 -1 $-1 $-1 $6 $4 #",
			"coedge $-1 -1 $-1 $7 $8 $-1 $9 forward $5 $-1 #",
			"coedge $-1 -1 $-1 $8 $6 $-1 $10 forward $5 $-1 #",
			"coedge $-1 -1 $-1 $6 $7 $-1 $11 forward $5 $-1 #",
			"edge $-1 -1 $-1 $12 0 $13 4 $6 $18 forward #",
			"edge $-1 -1 $-1 $13 0 $14 5 $7 $19 forward #",
			"edge $-1 -1 $-1 $14 0 $12 3 $8 $20 forward #",
			"vertex $-1 -1 $-1 $9 $15 #",
			"vertex $-1 -1 $-1 $10 $16 #",
			"vertex $-1 -1 $-1 $11 $17 #",
			"point $-1 -1 $-1 (0,0,0) #",
			"point $-1 -1 $-1 (4,0,0) #",
			"point $-1 -1 $-1 (0,3,0) #",
			"straight-curve $-1 -1 $-1 (0,0,0) (1,0,0) #",
			"straight-curve $-1 -1 $-1 (4,0,0) (-0.8,0.6,0) #",
			"straight-curve $-1 -1 $-1 (0,3,0) (0,-1,0) #",
			"plane-surface $-1 -1 $-1 (0,0,0) (0,0,1) (1,0,0) forward #",
			"face $-1 -1 $-1 $-1 $23 $3 $-1 $21 forward single #",
			"loop $-1 -1 $-1 $-1 $24 $22 #",
			"coedge $-1 -1 $-1 $25 $25 $-1 $26 forward $23 $-1 #",
			"coedge $-1 -1 $-1 $24 $24 $-1 $27 forward $23 $-1 #",
			"edge $-1 -1 $-1 $28 0 $29 1 $24 $30 forward #",
			"edge $-1 -1 $-1 $29 0 $28 1 $25 $31 forward #",
			"vertex $-1 -1 $-1 $26 $32 #",
			"vertex $-1 -1 $-1 $27 $33 #",
			"ellipse-curve $-1 -1 $-1 (1,1,0) (0,0,1) (2,0,0) 0.5 #",
			// Knots 0 and 1, each of multiplicity 3; every control point is followed by its weight.
			"intcurve-curve $-1 -1 $-1 forward { full nurbs 3 open 2 0 3 1 3 (" + P135 + ") 1.0 (0,3,0) 1.0 (3,-1,0) 1.0 (3,1,0) 1.0 } #",
			"point $-1 -1 $-1 (3,1,0) #",
			"point $-1 -1 $-1 (" + P135 + ") #",
		};

		// Writes records, given in the text form, as SAB: the header, then per token the binary tag.
		static byte[] Sab(IEnumerable<string> records)
		{
			// The stream starts with a fixed ASCII header, then four integers and a string. Each
			// record follows as its name, then one tagged value per space-separated token.
			List<byte> b = new List<byte>(Encoding.ASCII.GetBytes("ACIS BinaryFile"));
			Action<byte, byte[]> tag = (t, data) => { b.Add(t); b.AddRange(data); };
			// A string is written as a one-byte length followed by its ASCII bytes.
			Action<byte, string> text = (t, s) => tag(t, new[] { (byte)s.Length }.Concat(Encoding.ASCII.GetBytes(s)).ToArray());
			foreach (int n in new[] { 700, 0, 1, 0 })
				tag(4, BitConverter.GetBytes(n));
			text(7, "test");
			foreach (string rec in records)
			{
				string[] tokens = rec.Split(' ');
				// A hyphenated name such as "straight-curve" is split: the part before the hyphen
				// goes out under tag 14, the last part under tag 13.
				string[] name = tokens[0].Split('-');
				if (name.Length > 1)
					text(14, name[0]);
				text(13, name[name.Length - 1]);
				foreach (string t in tokens.Skip(1))
				{
					int i;
					double d;
					// Token kinds are tried in order: markers, "$" references as four-byte ints,
					// parenthesised triples as three doubles, whole numbers, then decimals. So "0"
					// is an int while "1.0" and "0.5" are doubles. "open" and "full" become a
					// one-byte value, and any other word, such as "forward", a string.
					if (t == "#" || t == "{" || t == "}")
						tag((byte)(t == "#" ? 17 : t == "{" ? 15 : 16), new byte[0]);
					else if (t.StartsWith("$"))
						tag(12, BitConverter.GetBytes(int.Parse(t.Substring(1))));
					else if (t.StartsWith("("))
						tag(19, t.Trim('(', ')').Split(',').SelectMany(v => BitConverter.GetBytes(double.Parse(v, CultureInfo.InvariantCulture))).ToArray());
					else if (int.TryParse(t, out i))
						tag(4, BitConverter.GetBytes(i));
					else if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
						tag(6, BitConverter.GetBytes(d));
					else if (t == "open" || t == "full")
						tag(21, new byte[] { 0 });
					else
						text(7, t);
				}
			}
			return b.ToArray();
		}

		/// <summary>
		/// A shared instance, so a test can check by reference that loaded lines take on the
		/// region's line type.
		/// </summary>
		static readonly CADLineType Dashed = new CADLineType();

		static CADRegion Load(byte[] sab)
		{
			// Colour and line type are set before LoadRawData, so the entities it creates can take
			// them over.
			CADConverter converter = new CADConverter();
			CADRegion region = new CADRegion();
			region.Color = Color.Red;
			region.SetLType(Dashed);
			region.LoadRawData(sab);
			region.Loaded(converter);
			return region;
		}

		static void Near(DPoint expected, DPoint actual)
		{
			// The 1e-9 distance tolerance absorbs floating error from the transform and the
			// trigonometry.
			Assert.True(DPoint.Distance(expected, actual) < 1e-9, "expected " + expected + ", got " + actual);
		}

		[Fact]
		public void SabSolidLoadsTransformedLinesEllipseAndSpline()
		{
			CADRegion region = Load(Sab(Solid));

			CADLine[] lines = region.Entities.OfType<CADLine>().ToArray();
			Assert.Equal(3, lines.Length);
			// The transform sends local x to (0,1) and y to (-1,0), then adds (10,20). So (4,0)
			// lands at (10,24) and (0,3) at (7,20).
			Near(new DPoint(10, 20, 0), lines[0].Point);
			Near(new DPoint(10, 24, 0), lines[0].Point1);
			Near(new DPoint(10, 24, 0), lines[1].Point);
			Near(new DPoint(7, 20, 0), lines[1].Point1);
			Near(new DPoint(7, 20, 0), lines[2].Point);
			Near(new DPoint(10, 20, 0), lines[2].Point1);
			Assert.Equal(Color.Red, lines[0].Color);
			Assert.Same(Dashed, lines[0].LineType);
			Assert.Equal("0", lines[0].Layer.Name);

			CADEllipse ellipse = region.Entities.OfType<CADEllipse>().Single();
			// The centre (1,1) maps to (-1,1)+(10,20) = (9,21) and the major axis (2,0) becomes
			// (0,2), so the start point at 0 degrees is (9,23).
			Near(new DPoint(9, 21, 0), ellipse.Point);
			Near(new DPoint(0, 2, 0), ellipse.SMAxis);
			Assert.Equal(0.5, ellipse.Ratio);
			Assert.Equal(0, ellipse.StartAngle, 9);
			Assert.Equal(135, ellipse.EndAngle, 9);
			Near(new DPoint(9, 23, 0), ellipse.StartPoint);
			// The local 135-degree point (1-√2, 1+√0.5) maps to (10-(1+√0.5), 20+(1-√2)), which is
			// (9-√0.5, 21-√2).
			Near(new DPoint(9 - Math.Sqrt(0.5), 21 - Math.Sqrt(2), 0), ellipse.EndPoint);

			CADSpline spline = region.Entities.OfType<CADSpline>().Single();
			// Each end knot is expected four times, one more than the multiplicity 3 written in
			// the record.
			Assert.Equal(new float[] { 0, 0, 0, 0, 1, 1, 1, 1 }, spline.Knots);
			Assert.Equal(4, spline.ControlCount);
			Near(new DPoint(7, 20, 0), spline.Controls[1]);
			// The controls (3,-1) and (3,1) map to (11,23) and (9,23). The last equals the
			// ellipse's start point, so the spline closes the face's loop.
			Near(new DPoint(11, 23, 0), spline.Controls[2]);
			Near(new DPoint(9, 23, 0), spline.Controls[3]);
		}

		[Fact]
		public void SabStreamCutShortLeavesNoEntities()
		{
			// Dropping the final point record leaves the last vertex's reference unresolved. The
			// whole load is then expected to produce nothing rather than a partial set.
			CADRegion region = Load(Sab(Solid.Take(Solid.Length - 1)));

			Assert.Empty(region.Entities);
		}

		[Fact]
		public void MPolygonOutlineIsItsBoundaryShiftedByItsOffset()
		{
			CADMPolygon polygon = new CADMPolygon();
			polygon.Boundaries.AddRange(new[] { new CAD2DPoint(0, 0), new CAD2DPoint(2, 0), new CAD2DPoint(2, 1) });
			polygon.Offset = new CAD2DPoint(10, 20);

			polygon.Loaded(new CADConverter());

			// The counter-clockwise boundary (signed sum 2) keeps its order, shifted by (10,20),
			// and its first point closes the outline.
			Assert.Equal(new[] { new CAD2DPoint(10, 20), new CAD2DPoint(12, 20), new CAD2DPoint(12, 21), new CAD2DPoint(10, 20) },
				polygon.CadVertices);
		}

		[Fact]
		public void ShortRecordLayoutLoadsUntransformedAndReversedCoedgeSwapsLineEnds()
		{
			// Records without the history fields (a lump of six fields), no transform record, and a
			// coedge whose sense is written as the word "reversed".
			CADRegion region = Load(Sab(new[]
			{
				"body $-1 $1 $-1 $-1 #",
				"lump $-1 $-1 $2 $0 #",
				"shell $-1 $-1 $-1 $3 $-1 $1 #",
				"face $-1 $-1 $4 $2 $-1 $-1 forward single #",
				"loop $-1 $-1 $5 $3 #",
				"coedge $-1 $5 $5 $-1 $6 reversed $4 $-1 #",
				"edge $-1 $7 $8 $5 $11 forward #",
				"vertex $-1 $6 $9 #",
				"vertex $-1 $6 $10 #",
				"point $-1 (1,2,3) #",
				"point $-1 (4,5,6) #",
				"straight-curve $-1 (1,2,3) (1,1,1) #",
			}));

			CADLine line = (CADLine)region.Entities.Single();
			// The edge runs from (1,2,3) to (4,5,6), and the reversed coedge makes the line start
			// at (4,5,6). With no transform record, the coordinates are unchanged.
			Near(new DPoint(4, 5, 6), line.Point);
			Near(new DPoint(1, 2, 3), line.Point1);
		}

		[Fact]
		public void ClockwiseMPolygonBoundaryGivesItsShiftedOutlineReversed()
		{
			CADMPolygon polygon = new CADMPolygon();
			polygon.Boundaries.AddRange(new[] { new CAD2DPoint(0, 0), new CAD2DPoint(2, 1), new CAD2DPoint(2, 0) });
			polygon.Offset = new CAD2DPoint(10, 20);

			polygon.Loaded(new CADConverter());

			// The clockwise boundary (signed sum -2) is taken backwards as (2,0),(2,1),(0,0),
			// shifted by (10,20) and closed with its first point.
			Assert.Equal(new[] { new CAD2DPoint(12, 20), new CAD2DPoint(12, 21), new CAD2DPoint(10, 20), new CAD2DPoint(12, 20) },
				polygon.CadVertices);
		}
	}
}
