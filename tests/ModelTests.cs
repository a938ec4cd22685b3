/*
 * Builds drawings and single objects in code and checks what the library derives from them. On the
 * geometry side that covers extents, bulge arcs, insert transforms and spline points. On the data
 * side it covers how sections, collections, clones and settings keep, copy or filter their
 * contents. ComposeDrawing is the one shared builder: it registers each entity with the converter
 * and the current layout, computes the extents, and hands back the insert for the removal check.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using App.CadWrappers;
using CadBitmapTools;
using CADImport;
using CADImport.DXF;
using CADImport.Export;
using Xunit;

namespace Tests
{
	public class ModelTests
	{
		/// <summary>
		/// Each entity is created, loaded and added to the current layout in that order, and
		/// GetExtents runs only after all four are in. The block goes into the Blocks section
		/// before the insert that points at it is loaded.
		/// </summary>
		internal static CADImage ComposeDrawing(out CADInsert insert)
		{
			CADImage image = new CADImage();
			CADConverter conv = image.Converter;
			CADLayer layer = conv.LayerByName("Walls");

			CADLine line = new CADLine { Point = new DPoint(0, 0, 0), Point1 = new DPoint(10, 0, 0), Layer = layer };
			CADArc arc = new CADArc { Point = new DPoint(10, 5, 0), Radius = 5, StartAngle = 270, EndAngle = 90 };
			CADPolyLine poly = new CADPolyLine();
			poly.AddEntity(new CADVertex { Point = new DPoint(0, 0, 0), Bulge = 1 });
			poly.AddEntity(new CADVertex { Point = new DPoint(0, 10, 0) });

			CADBlock block = new CADBlock { Name = "Box" };
			block.AddEntity(new CADLine { Point = new DPoint(0, 0, 0), Point1 = new DPoint(2, 1, 0) });
			conv.GetSection(CADImport.FaceModule.ConvSection.Blocks).AddEntity(block);
			insert = new CADInsert { Block = block, Point = new DPoint(20, 20, 0) };

			foreach (CADEntity entity in new CADEntity[] { line, arc, poly, insert })
			{
				conv.OnCreate(entity);
				conv.Loads(entity);
				image.CurrentLayout.AddEntity(entity);
			}
			image.GetExtents();
			return image;
		}

		[Fact]
		public void ComposedDrawingGivesExtentsHandlesAndRemoval()
		{
			CADInsert insert;
			CADImage image = ComposeDrawing(out insert);

			// The bulge of 1 turns counter-clockwise, right of (0,0)-(0,10); the insert's block ends at (22,21).
			Assert.Equal(22, image.AbsWidth, 6);
			Assert.Equal(21, image.AbsHeight, 6);
			// The four entities added through the layout are expected in Converter.Entities, each
			// with its own handle; only the line was put on "Walls", the arc is on "0".
			Assert.Equal(4, new System.Collections.Generic.HashSet<ulong>(image.Converter.Entities.ConvertAll(e => e.Handle)).Count);
			Assert.Equal("Walls", image.Converter.Entities[0].Layer.Name);
			Assert.Equal("0", image.Converter.Entities[1].Layer.Name);

			image.Selector.DoSelectEntity(insert);
			image.SelectedEntities.Add(insert);
			image.RemoveEntity(insert);
			image.GetExtents();
			Assert.Equal(3, image.CurrentLayout.Entities.Count);
			Assert.Equal(0, image.SelectEntitiesCount);
			// Without the insert the right-most point is the arc's, at centre 10 plus radius 5, so
			// the width falls from 22 to 15.
			Assert.Equal(15, image.AbsWidth, 6);
		}

		[Fact]
		public void ArcFromBulgeKeepsTheTurnOfTheBulge()
		{
			CADVertex v1 = new CADVertex { Point = new DPoint(0, 0, 0), Bulge = -1 };
			CADVertex v2 = new CADVertex { Point = new DPoint(10, 0, 0) };
			// A bulge of magnitude 1 is a half circle, so the centre is the chord's midpoint (5,0)
			// and the radius is half the 10-unit chord.
			CADArc arc = CADArc.CreateArcFromVertexes(v1, v2);
			arc.Loaded(null);

			Assert.Equal(new DPoint(5, 0, 0), arc.Point);
			Assert.Equal(5, arc.Radius, 9);
			// Clockwise from (0,0) to (10,0) passes above the chord.
			Assert.Equal(5, arc.PolyPoints[arc.PolyPoints.Count / 2].Y, 6);
		}

		[Fact]
		public void InsertTransformScalesAndTurnsAboutTheBlockBase()
		{
			CADBlock block = new CADBlock { Point = new DPoint(1, 1, 0) };
			CADInsert insert = new CADInsert { Block = block, Point = new DPoint(10, 0, 0), Angle = 90 };
			insert.Scale = new DPoint(2, 2, 1);

			// Relative to the base (1,1) the point is (1,0); scaled by 2 it is (2,0), turned 90
			// degrees it is (0,2), and moved to the insert point (10,0) it is (10,2).
			DPoint p = new DPoint(2, 1, 0).XMat(insert.ToOcs);
			Assert.Equal(10, p.X, 9);
			Assert.Equal(2, p.Y, 9);
		}

		[Fact]
		public void BSplineAndSplineByKnotsGivePointsOnTheCurve()
		{
			CADCollection<DPoint> points = new CADCollection<DPoint>();
			var generator = new GeneratorShapeEdge<CADCollection<DPoint>>(points, (list, p) => list.Add(p));
			// With two parts the single span yields the three points counted below, the middle one
			// at t = 0.5.
			generator.NumberSplinePart = 2;
			CADCollection<DPoint> controls = new CADCollection<DPoint> { new DPoint(0, 0, 0), new DPoint(1, 2, 0), new DPoint(2, 0, 0) };
			generator.CreateBSpline(controls, new CADCollection<double> { 0, 0, 0, 1, 1, 1 }, null, 2);

			// A quadratic Bezier: t = 0.5 gives a quarter of each end and half of the middle point.
			Assert.Equal(3, points.Count);
			// 0.25 * (0,0) + 0.5 * (1,2) + 0.25 * (2,0) = (1,1).
			Assert.Equal(1, points[1].X, 9);
			Assert.Equal(1, points[1].Y, 9);

			// Degree 9, the highest IsBSpline takes: ten evenly spaced controls give t = 0.5 at x = 4.5.
			points.Clear();
			CADCollection<DPoint> ten = new CADCollection<DPoint>();
			CADCollection<double> tenKnots = new CADCollection<double>();
			// Prepending a 0 and appending a 1 on each pass gives ten zeros then ten ones, 20
			// knots for ten controls of degree 9. With controls at x = 0 to 9 the curve's x is 9t,
			// so t = 0.5 is at 4.5.
			for (int i = 0; i < 10; i++)
			{
				ten.Add(new DPoint(i, 0, 0));
				tenKnots.Insert(0, 0);
				tenKnots.Add(1);
			}
			generator.CreateBSpline(ten, tenKnots, null, 9);
			Assert.Equal(4.5, points[1].X, 9);

			points.Clear();
			controls.Add(new DPoint(3, 2, 0));
			CADCollection<double> knots = new CADCollection<double> { 0, 0, 0, 0, 1, 1, 1 };
			generator.CreateSplineByKnots(controls, knots, 0.5);

			// The missing eighth knot is added, and the cubic Bezier at t = 0.5 is (1.5, 1).
			Assert.Equal(8, knots.Count);
			// Four controls of degree 3 need eight knots, one more than given. The cubic weights
			// 1/8, 3/8, 3/8, 1/8 give x = (0 + 3 + 6 + 3) / 8 = 1.5 and y = (0 + 6 + 0 + 2) / 8 =
			// 1.
			Assert.Equal(new[] { 0, 0, 1.5, 3 }, points.ConvertAll(p => p.X).ToArray());
			Assert.Equal(1, points[2].Y, 9);
		}

		[Fact]
		public void BitmapTo4bppTakesTheNearestPaletteColoursAndDropsAnOddColumn()
		{
			Bitmap source = new Bitmap(3, 1);
			source.SetPixel(0, 0, Color.FromArgb(250, 250, 250));
			source.SetPixel(1, 0, Color.FromArgb(5, 0, 0));
			source.SetPixel(2, 0, Color.Red);

			// The near-white pixel is expected to map to the palette's white and the dark one to
			// black, and the third column is dropped, leaving a width of 2.
			Bitmap result = BitmapConverter.ConvertTo4bppFormat(source);

			Assert.Equal(2, result.Width);
			Assert.Equal(PixelFormat.Format4bppIndexed, result.PixelFormat);
			int white = System.Array.IndexOf(result.Palette.Entries, Color.FromArgb(255, 255, 255));
			int black = System.Array.IndexOf(result.Palette.Entries, Color.FromArgb(0, 0, 0));
			BitmapData data = result.LockBits(new Rectangle(0, 0, 2, 1), ImageLockMode.ReadOnly, result.PixelFormat);
			byte pair = Marshal.ReadByte(data.Scan0);
			result.UnlockBits(data);
			// 4bpp packs two pixels per byte with the first in the high nibble, so the byte is the
			// white index shifted by 4 plus the black index.
			Assert.Equal((white << 4) + black, pair);
		}

		[Fact]
		public void SectionDropsLayoutsAndSortTablesAndCollectionsFindByHandle()
		{
			CADSection section = new CADSection();
			Assert.True(section.AddEntity(new CADLayout()));
			Assert.True(section.AddEntity(new CADSortEntsTable()));
			CADLine line = new CADLine { Handle = 7 };
			section.AddEntity(line);
			// AddEntity reports true for the layout and the sort table, yet only the line is kept.
			// The collection then finds and removes it by its handle 7, and a second Remove finds
			// nothing.
			Assert.Equal(new CADEntity[] { line }, section.Entities.ToArray());
			Assert.Same(line, section.Entities[(ulong)7]);
			Assert.True(section.Entities.Remove((ulong)7));
			Assert.False(section.Entities.Remove((ulong)7));
		}

		[Fact]
		public void AttribValueIsItsTextAndAssignCopiesOnlyFromAttribs()
		{
			CADAttrib attrib = new CADAttrib { Tag = "T" };
			attrib.Value = "v";
			Assert.Equal("v", attrib.Text);
			Assert.Equal(EntityType.Attrib, attrib.EntType);

			CADAttrib copy = new CADAttrib();
			copy.AssignEntity(attrib);
			Assert.Equal("v", copy.Value);
			Assert.Equal("T", copy.Tag);
		}

		[Fact]
		public void ClonesKeepFlagsAndOwnTheirLists()
		{
			CAD2DBoundaryList boundary = new CAD2DBoundaryList { BoundaryType = 0x08 };
			CAD2DBoundaryList boundaryCopy = (CAD2DBoundaryList)boundary.Clone();
			Assert.True(boundaryCopy.IsTextBox);

			HatchPatternData pattern = new HatchPatternData { lines = new CADCollection<double> { 1, 2 } };
			HatchPatternData patternCopy = (HatchPatternData)pattern.Clone();
			// Adding to the copy's list leaves the source at two items, so Clone gives the copy
			// its own list; a null list stays null.
			patternCopy.lines.Add(3);
			Assert.Equal(2, pattern.lines.Count);
			Assert.Null(((HatchPatternData)new HatchPatternData().Clone()).lines);

			SHXRecord record = new SHXRecord { shapePoly = new CADCollection<SHXVertex> { new SHXVertex() } };
			SHXRecord recordCopy = (SHXRecord)record.Clone();
			Assert.NotSame(record.shapePoly, recordCopy.shapePoly);
			Assert.Null(recordCopy.shapePolyVert);
			record.Dispose();
			Assert.Single(recordCopy.shapePoly);
		}

		[Fact]
		public void HpglSettingsAssignReplacesTheSkipList()
		{
			HPGLExportSettings source = new HPGLExportSettings();
			source.IgnoreCmd.Add((HPGLCmd)2);
			HPGLExportSettings target = new HPGLExportSettings();
			target.IgnoreCmd.Add((HPGLCmd)5);
			// Assign replaces the target's list: the 5 it held is gone rather than merged with the
			// source's 2.
			target.Assign(source);
			Assert.Equal(new[] { (HPGLCmd)2 }, target.IgnoreCmd.ToArray());
		}

		[Fact]
		public void DxfReferenceCollectionRefusesOtherTypes()
		{
			CADDXFReferenceCollection references = new CADDXFReferenceCollection();
			references.Add(new DXFReference());
			// Adding a string through the non-generic IList throws ArgumentException and leaves
			// the single reference in place.
			Assert.Throws<System.ArgumentException>(() => ((System.Collections.IList)references).Add("text"));
			Assert.Single(references);
		}

		[Fact]
		public void IntWordUnionSplitsAnIntIntoItsTwoWords()
		{
			// The low 16 bits of 0x00020001 are 1 and the high 16 bits are 2, expected in word0
			// and word1.
			IntWordUnion union = new IntWordUnion(0x00020001);
			Assert.Equal(1, union.word0);
			Assert.Equal(2, union.word1);
		}
	}
}
