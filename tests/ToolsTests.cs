/*
 * Runs the editing tools on small drawings built in code and checks what they leave behind: the
 * converter's entities, their geometry, the selection and the stored undo commands. Explode, join
 * and trim are mostly called directly with entities. The activate path mirrors the host instead:
 * ActivateTool takes the picked source, and a later mouse down on the control applies the tool to
 * the next pick. A cutter polyline is loaded but never added, so it does not appear among the
 * checked entities.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CADImport;
using CADImport.Professional;
using Editing;
using Xunit;

namespace Tests
{
	public class ToolsTests
	{
		static CADImage Drawing(params CADEntity[] entities)
		{
			// No extents are computed. Each entity is only loaded and appended in the order given,
			// which the tests comparing the entity list rely on.
			CADImage image = new CADImage();
			foreach (CADEntity entity in entities)
			{
				image.Converter.Loads(entity);
				image.Converter.Entities.Add(entity);
			}
			return image;
		}

		static CADLine Line(double x1, double y1, double x2, double y2)
		{
			return new CADLine { Point = new DPoint(x1, y1, 0), Point1 = new DPoint(x2, y2, 0) };
		}

		/// <summary>x, y and bulge of each vertex.</summary>
		static CADPolyLine Poly(bool closed, params double[] values)
		{
			// Values come in triples, so a length that is not a multiple of three throws when the
			// last triple is read.
			CADPolyLine poly = new CADPolyLine { Closed = closed };
			for (int i = 0; i < values.Length; i += 3)
				poly.AddEntity(new CADVertex { Point = new DPoint(values[i], values[i + 1], 0), Bulge = values[i + 2] });
			return poly;
		}

		static CADCircle Circle(double x, double y, double radius)
		{
			return new CADCircle { Point = new DPoint(x, y, 0), Radius = radius };
		}

		static CADArc Arc(double x, double y, double radius, double start, double end)
		{
			return new CADArc { Point = new DPoint(x, y, 0), Radius = radius, StartAngle = start, EndAngle = end };
		}

		/// <summary>What the host does when the user picks an entity.</summary>
		static void Pick(CADImage image, CADEntity entity)
		{
			// Both the selection list and the entity's Selected flag are set, as the tools check
			// and clear either.
			image.SelectedEntities.Add(entity);
			entity.Selected = true;
		}

		static void MouseDown(Control control)
		{
			// OnMouseDown is protected, so reflection raises the MouseDown event. The tests pick
			// their target before this call, and the position stays (0,0).
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
		}

		static void AssertPoint(double x, double y, DPoint point)
		{
			Assert.Equal(x, point.X, 6);
			Assert.Equal(y, point.Y, 6);
		}

		static T[] All<T>(CADImage image) where T : CADEntity
		{
			// The type must match exactly, so derived types such as CADMInsert are not counted as
			// CADInsert.
			return image.Converter.Entities.Where(e => e.GetType() == typeof(T)).Cast<T>().ToArray();
		}

		static CADPolyLine Cutter(CADImage image, params double[] values)
		{
			CADPolyLine cutter = Poly(false, values);
			image.Converter.Loads(cutter);
			return cutter;
		}

		// Explode

		[Fact]
		public void ExplodeToolTurnsTheSelectedPolylineIntoAnArcAndALine()
		{
			// The bulge of 1 on the first vertex is a half circle from (0,0) to (10,0), with
			// centre (5,0) and radius 5; the second segment is the line up to (10,10).
			CADPolyLine poly = Poly(false, 0, 0, 1, 10, 0, 0, 10, 10, 0);
			CADImage image = Drawing(poly);
			Pick(image, poly);

			Assert.True(new ExplodeTool(image).ActivateTool());

			Assert.DoesNotContain(poly, image.Converter.Entities);
			CADArc arc = All<CADArc>(image).Single();
			AssertPoint(5, 0, arc.Point);
			Assert.Equal(5, arc.Radius, 6);
			CADLine line = All<CADLine>(image).Single();
			AssertPoint(10, 0, line.Point);
			AssertPoint(10, 10, line.Point1);
			Assert.Equal(0, image.SelectEntitiesCount);
			Assert.Equal(2, image.Selector.Storage.Commands.Single().EntityCollection.Count);
		}

		[Fact]
		public void PiecesOfAClosedPolylineAreOpenAndJoinIntoAnOpenPolyline()
		{
			// The segments are a line (0,0)-(10,0), then a quarter circle to (20,10), since tan(pi
			// / 8) is the bulge of a 90-degree turn. After that comes a half circle to (20,20) and
			// the closing line back to (0,0).
			CADPolyLine poly = Poly(true, 0, 0, 0, 10, 0, Math.Tan(Math.PI / 8), 20, 10, -1, 20, 20, 0);
			CADImage image = Drawing(poly);
			Pick(image, poly);

			Assert.True(new ExplodeTool(image).ActivateTool());

			Assert.Equal(4, image.Converter.Entities.Count);
			Assert.All(All<CADArc>(image), arc => Assert.False(arc.Closed));
			CADLine[] lines = All<CADLine>(image);
			CADLine closing = lines.Single(l => l.Point.X == 20), first = lines.Single(l => l.Point.X == 0);
			// Joining the closing line (20,20)-(0,0) to the first line (0,0)-(10,0) gives the
			// three points below and an open polyline.
			Assert.True(new JoinTool(image, null).Join(closing, first));

			CADPolyLine joined = All<CADPolyLine>(image).Single();
			Assert.Equal(new[] { new DPoint(20, 20, 0), new DPoint(0, 0, 0), new DPoint(10, 0, 0) }, joined.Vertexes.Select(v => v.Point));
			Assert.False(joined.Closed);
		}

		[Fact]
		public void ExplodedInsertEntitiesAreScaledTurnedAndPlaced()
		{
			CADBlock block = new CADBlock { Point = new DPoint(1, 0, 0) };
			block.AddEntity(Line(1, 0, 2, 0));
			block.AddEntity(Circle(2, 0, 1));
			block.AddEntity(new CADText { Rotation = 30 });
			CADInsert insert = new CADInsert { Block = block, Point = new DPoint(10, 10, 0), Angle = 90 };
			insert.Scale = new DPoint(2, 2, 2);
			CADImage image = Drawing(insert);

			// Each block point is taken from the base (1,0), scaled by 2, turned 90 degrees and
			// moved to (10,10). So the line (1,0)-(2,0) ends up at (10,10)-(10,12), the circle
			// centre (2,0) at (10,12) with radius 2, and the text turns from 30 to 120 degrees.
			Assert.True(new ExplodeTool(image).Explode(insert));

			Assert.DoesNotContain(insert, image.Converter.Entities);
			CADLine line = All<CADLine>(image).Single();
			AssertPoint(10, 10, line.Point);
			AssertPoint(10, 12, line.Point1);
			CADCircle circle = All<CADCircle>(image).Single();
			AssertPoint(10, 12, circle.Point);
			Assert.Equal(2, circle.Radius, 6);
			CADText text = All<CADText>(image).Single();
			Assert.Equal(120, text.Rotation, 6);
			Assert.Equal(0, text.ObliqueAngle);
			Assert.Equal(3, image.Selector.Storage.Commands.Single().EntityCollection.Count);
			// The block and its own line are expected unchanged, so the exploded entities are
			// separate from the block's.
			Assert.Same(block, insert.Block);
			Assert.Equal(new DPoint(1, 0, 0), ((CADLine)block.Entities[0]).Point);
		}

		[Fact]
		public void NonUniformlyScaledInsertTurnsAnArcIntoVertices()
		{
			CADPolyLine poly = Poly(false, 0, 0, 1, 10, 0, 0);
			CADBlock block = new CADBlock();
			block.AddEntity(poly);
			CADInsert insert = new CADInsert { Block = block };
			insert.Scale = new DPoint(2, 1, 1);
			CADImage image = Drawing(insert);
			// The polyline inside the block is loaded as well, because its LinetypePattern is what
			// the exploded vertex count is compared with.
			image.Converter.Loads(poly);

			Assert.True(new ExplodeTool(image).Explode(insert));

			CADPolyLine exploded = All<CADPolyLine>(image).Single();
			// Scaling by 2 along x alone cannot keep a circular bulge, so the half circle comes
			// out as straight vertices, one for each point of the pattern.
			Assert.All(exploded.Vertexes, v => Assert.Equal(0, ((CADVertex)v).Bulge));
			Assert.Equal(poly.LinetypePattern.Count, exploded.Vertexes.Count);
			// The middle of the half circle below (0,0)-(10,0), stretched along x.
			AssertPoint(10, -5, exploded.Vertexes[exploded.Vertexes.Count / 2].Point);
			AssertPoint(20, 0, exploded.Vertexes.Last().Point);
		}

		[Theory]
		[InlineData(typeof(CADMText))]
		[InlineData(typeof(CADMInsert))]
		[InlineData(typeof(CADAcadTable))]
		public void MTextMInsertAndTableExplodeAsInserts(Type type)
		{
			CADBlock block = new CADBlock();
			block.AddEntity(Line(0, 0, 1, 0));
			// Each type is cast to CADInsert and exploded like one: the block's (0,0)-(1,0) placed
			// at (5,5) ends at (6,5).
			CADInsert insert = (CADInsert)Activator.CreateInstance(type);
			insert.Block = block;
			insert.Point = new DPoint(5, 5, 0);
			CADImage image = Drawing(insert);

			Assert.True(new ExplodeTool(image).Explode(insert));

			CADLine line = (CADLine)image.Converter.Entities.Single();
			AssertPoint(6, 5, line.Point1);
		}

		[Fact]
		public void ExplodedSplineIsReplacedByTheLinesOfItsPolyline()
		{
			CADSpline spline = new CADSpline();
			spline.Controls.AddRange(new[] { new DPoint(0, 0, 0), new DPoint(3, 4, 0), new DPoint(6, -4, 0), new DPoint(9, 0, 0) });
			CADImage image = Drawing(spline);

			// A spline with four controls and no knots set is expected to become only lines,
			// running from its first control (0,0) to its last (9,0).
			Assert.True(new ExplodeTool(image).Explode(spline));

			CADLine[] lines = All<CADLine>(image);
			Assert.Equal(image.Converter.Entities.Count, lines.Length);
			Assert.True(lines.Length > 2);
			AssertPoint(0, 0, lines.First().Point);
			AssertPoint(9, 0, lines.Last().Point1);
		}

		[Fact]
		public void ALockedLayerRefusesExplodeAndJoin()
		{
			CADLine line = Line(10, 0, 10, 10);
			CADPolyLine poly = Poly(false, 0, 0, 0, 10, 0, 0);
			CADImage image = Drawing(poly, line);
			// Entities with no layer set are on layer "0", so locking it makes both tools refuse.
			// The list and the vertices stay as they were, and no command is stored.
			image.Converter.LayerByName("0").Locked = true;

			Assert.False(new ExplodeTool(image).Explode(poly));
			Assert.False(new JoinTool(image, null).Join(poly, line));

			Assert.Equal(new CADEntity[] { poly, line }, image.Converter.Entities);
			Assert.Equal(2, poly.Vertexes.Count);
			Assert.Empty(image.Selector.Storage.Commands);
		}

		// Join

		[Fact]
		public void JoinToolJoinsTheLinePickedOnTheControl()
		{
			CADLine first = Line(0, 0, 10, 0);
			CADLine second = Line(10, 0, 10, 10);
			CADImage image = Drawing(first, second);
			Control control = new Control();
			JoinTool tool = new JoinTool(image, control);
			Pick(image, first);

			// ActivateTool takes the first picked line as the source. The second pick and the
			// mouse down then join it, leave the new polyline selected and clear SecondEnt.
			Assert.True(tool.ActivateTool());
			Pick(image, second);
			MouseDown(control);

			CADPolyLine poly = (CADPolyLine)image.Converter.Entities.Single();
			Assert.Equal(new[] { new DPoint(0, 0, 0), new DPoint(10, 0, 0), new DPoint(10, 10, 0) }, poly.Vertexes.Select(v => v.Point));
			Assert.False(poly.Closed);
			Assert.Equal(new CADEntity[] { poly }, image.SelectedEntities);
			Assert.Null(tool.SecondEnt);
		}

		[Fact]
		public void TwoLinesMeetingAtBothEndsGiveAClosedPolyline()
		{
			CADLine first = Line(0, 0, 10, 0);
			CADLine second = Line(10, 0, 0, 0);
			CADImage image = Drawing(first, second);
			JoinTool tool = new JoinTool(image, null);

			// The second line runs back along the first, so the ends meet at both points and the
			// result is a closed polyline of two vertices. It is recorded as one Create command,
			// with SecondEnt holding it.
			Assert.True(tool.Join(first, second));

			CADPolyLine poly = (CADPolyLine)image.Converter.Entities.Single();
			Assert.True(poly.Closed);
			Assert.Equal(2, poly.Vertexes.Count);
			Assert.Same(poly, tool.SecondEnt);
			Assert.Equal(Operation.Create, image.Selector.Storage.Commands.Single().operation);
		}

		[Theory]
		[InlineData(new double[] { 10, 0, -1, 20, 0, 0 })]
		[InlineData(new double[] { 20, 0, 1, 10, 0, 0 })]
		public void JoiningAPolylineKeepsItsArcAtEitherEnd(double[] values)
		{
			// In both data rows the segment between (10,0) and (20,0) is a half circle of radius 5
			// above the chord. The first row gives it clockwise from (10,0), the second
			// counter-clockwise from (20,0).
			CADPolyLine poly = Poly(false, 0, 0, 0, 10, 0, 0);
			CADPolyLine reversed = Poly(false, values);
			CADLine closing = Line(20, 0, 0, 0);
			CADImage image = Drawing(poly, reversed, closing);
			JoinTool tool = new JoinTool(image, null);

			Assert.True(tool.Join(poly, reversed));

			// The second polyline is merged into the first, which is changed in place and stored
			// as one Change command; the closing line stays for the next join.
			Assert.Equal(new CADEntity[] { poly, closing }, image.Converter.Entities);
			Assert.Equal(new[] { 0, -1.0, 0 }, poly.Vertexes.Select(v => ((CADVertex)v).Bulge));
			AssertPoint(20, 0, poly.Vertexes[2].Point);
			Assert.Equal(5, poly.LinetypePattern.Max(p => p.Y), 6);
			Assert.Equal(Operation.Change, image.Selector.Storage.Commands.Single().operation);
			Assert.True(tool.Join(poly, closing));
			Assert.True(poly.Closed);
			Assert.Equal(5, poly.LinetypePattern.Max(p => p.Y), 6);
		}

		[Theory]
		[InlineData(0, 0.41421356)]
		[InlineData(180, 2.41421356)]
		public void AJoinedArcBecomesTheBulgeOfItsSegment(double endAngle, double bulge)
		{
			// The arc starts at 270 degrees, at (10,0) where the line ends. Ending at 0 it sweeps
			// 90 degrees, bulge tan(90 / 4) = 0.41421356; ending at 180 it sweeps 270, bulge
			// tan(270 / 4) = 2.41421356.
			CADLine line = Line(0, 0, 10, 0);
			CADArc arc = Arc(10, 5, 5, 270, endAngle);
			CADImage image = Drawing(line, arc);

			Assert.True(new JoinTool(image, null).Join(line, arc));

			CADPolyLine poly = (CADPolyLine)image.Converter.Entities.Single();
			Assert.Equal(3, poly.Vertexes.Count);
			Assert.Equal(bulge, ((CADVertex)poly.Vertexes[1]).Bulge, 6);
			AssertPoint(arc.EndPoint.X, arc.EndPoint.Y, poly.Vertexes[2].Point);
		}

		[Fact]
		public void JoinRefusesACircleSourceAndEntitiesOnOtherLayers()
		{
			CADCircle circle = Circle(0, 0, 1);
			CADLine first = Line(0, 0, 10, 0);
			CADLine second = Line(10, 0, 10, 10);
			CADImage image = Drawing(circle, first, second);
			second.Layer = image.Converter.LayerByName("other");
			JoinTool tool = new JoinTool(image, null);
			// A picked circle cannot start a join, and lines on different layers are refused even
			// though they touch.
			Pick(image, circle);

			Assert.False(tool.ActivateTool());
			Assert.False(tool.Join(first, second));
			Assert.Equal(3, image.Converter.Entities.Count);
		}

		// Radius

		[Fact]
		public void RadiusToolGivesThePickedCircleTheLengthOfTheLine()
		{
			CADLine line = Line(0, 0, 3, 4);
			CADCircle circle = Circle(20, 0, 1);
			CADArc arc = Arc(40, 0, 1, 0, 90);
			CADImage image = Drawing(line, circle, arc);
			Control control = new Control();
			RadiusTool tool = new RadiusTool(image, control);
			Pick(image, line);

			// The line from (0,0) to (3,4) is 5 long, which becomes the tool's Radius.
			Assert.True(tool.ActivateTool());
			Assert.Equal(5, tool.Radius);
			Pick(image, circle);
			MouseDown(control);

			Assert.Equal(5, circle.Radius);
			Assert.Equal(0, image.SelectEntitiesCount);
			Assert.False(line.Selected);
			Pick(image, arc);
			MouseDown(control);
			// The tool clears the selection and the line's flag after the first change, and the
			// arc picked afterwards keeps its radius of 1.
			Assert.Equal(1, arc.Radius);
		}

		[Fact]
		public void RadiusToolLeavesOtherEntitiesAndWaitsForACircleOrArc()
		{
			CADLine line = Line(0, 0, 3, 4);
			CADLine other = Line(0, 0, 1, 0);
			CADEllipse ellipse = new CADEllipse { SMAxis = new DPoint(2, 0, 0), Ratio = 0.5 };
			CADArc arc = Arc(40, 0, 1, 0, 90);
			CADImage image = Drawing(line, other, ellipse, arc);
			Control control = new Control();
			RadiusTool tool = new RadiusTool(image, control);
			Pick(image, line);
			tool.ActivateTool();

			Pick(image, other);
			MouseDown(control);
			image.ClearSelection();
			Pick(image, ellipse);
			MouseDown(control);
			image.ClearSelection();
			Pick(image, arc);
			MouseDown(control);

			// The other line and the ellipse are passed over without change, and the arc, the
			// first circle or arc picked, takes the radius 5.
			Assert.Equal(5, tool.Radius);
			Assert.Equal(1, DPoint.Distance(other.Point, other.Point1));
			Assert.Equal(0, ellipse.Radius);
			Assert.Equal(5, arc.Radius);
		}

		[Fact]
		public void RadiusToolDoesNotStartFromACircle()
		{
			CADCircle circle = Circle(0, 0, 1);
			CADImage image = Drawing(circle);
			Pick(image, circle);

			Assert.False(new RadiusTool(image, null).ActivateTool());
			Assert.Equal(1, circle.Radius);
		}

		// Trim

		[Fact]
		public void TrimRemovesThePickedPieceOfALineBetweenTwoCuts()
		{
			CADLine line = Line(0, 0, 10, 0);
			CADImage image = Drawing(line);
			CADPolyLine cutter = Cutter(image, 3, -1, 0, 3, 1, 0, 7, 1, 0, 7, -1, 0);

			// The cutter crosses the line at x 3 and x 7; the pick at x 5 lies between them, so
			// only that middle piece goes.
			Assert.True(new EntityTrimTool(image, cutter).Trim(line, new DPoint(5, 0.1, 0)));

			CADLine[] lines = All<CADLine>(image);
			Assert.Equal(2, lines.Length);
			AssertPoint(0, 0, lines[0].Point);
			AssertPoint(3, 0, lines[0].Point1);
			AssertPoint(7, 0, lines[1].Point);
			AssertPoint(10, 0, lines[1].Point1);
		}

		[Fact]
		public void TrimWithNoCutChangesNothing()
		{
			CADLine line = Line(0, 0, 10, 0);
			CADCircle circle = Circle(0, 20, 1);
			CADImage image = Drawing(line, circle);
			CADPolyLine cutter = Cutter(image, 20, -1, 0, 20, 1, 0);
			EntityTrimTool tool = new EntityTrimTool(image, cutter);

			// The cutter at x 20 reaches neither the line nor the circle at (0,20), so both calls
			// return false and nothing changes.
			Assert.False(tool.Trim(line, new DPoint(5, 0, 0)));
			Assert.False(tool.Trim(circle, new DPoint(1, 20, 0)));

			Assert.Equal(new CADEntity[] { line, circle }, image.Converter.Entities);
			AssertPoint(10, 0, line.Point1);
		}

		[Fact]
		public void TrimmedEndOfALineStopsAtTheCut()
		{
			CADLine line = Line(0, 0, 10, 0);
			CADImage image = Drawing(line);
			CADPolyLine cutter = Cutter(image, 4, -1, 0, 4, 1, 0);

			// With one cut at x 4, the pick at x 1 removes the piece from the start, and the same
			// line is shortened to (4,0)-(10,0).
			Assert.True(new EntityTrimTool(image, cutter).Trim(line, new DPoint(1, 0, 0)));

			AssertPoint(4, 0, line.Point);
			AssertPoint(10, 0, line.Point1);
			Assert.Single(image.Converter.Entities);
		}

		[Fact]
		public void TrimmedCircleBecomesTheArcThatIsLeft()
		{
			CADCircle circle = Circle(0, 0, 5);
			CADImage image = Drawing(circle);
			CADPolyLine cutter = Cutter(image, 0, -10, 0, 0, 10, 0);

			// The vertical cutter meets the circle at (0,5) and (0,-5), at angles 90 and 270. The
			// pick at angle 0 removes the right half, leaving an arc from 90 to 270.
			Assert.True(new EntityTrimTool(image, cutter).Trim(circle, new DPoint(5, 0, 0)));

			CADArc arc = (CADArc)image.Converter.Entities.Single();
			Assert.Equal(EntityType.Arc, arc.EntType);
			Assert.Equal(5, arc.Radius);
			Assert.Equal(90, arc.StartAngle, 6);
			Assert.Equal(270, arc.EndAngle, 6);
		}

		[Fact]
		public void TrimmedArcKeepsBothOuterPieces()
		{
			CADArc arc = Arc(0, 0, 5, 0, 180);
			CADImage image = Drawing(arc);
			CADPolyLine cutter = Cutter(image, -3, 0, 0, -3, 10, 0, 3, 10, 0, 3, 0, 0);

			// The cutter's legs meet the radius-5 arc where x is 3 or -3 and y is 4: at atan2(4,
			// 3) = 53.130102 degrees and at 180 minus that. The pick at 90 degrees removes the
			// piece between.
			Assert.True(new EntityTrimTool(image, cutter).Trim(arc, new DPoint(0, 5, 0)));

			CADArc[] arcs = All<CADArc>(image);
			Assert.Equal(2, arcs.Length);
			Assert.Equal(0, arcs[0].StartAngle, 6);
			Assert.Equal(53.130102, arcs[0].EndAngle, 5);
			Assert.Equal(126.869898, arcs[1].StartAngle, 5);
			Assert.Equal(180, arcs[1].EndAngle, 6);
		}

		[Fact]
		public void TrimmedPolylineSplitsIntoTwoAndKeepsItsBulges()
		{
			CADPolyLine poly = Poly(false, 0, 0, 1, 10, 0, 0, 20, 0, 0);
			CADImage image = Drawing(poly);
			CADPolyLine cutter = Cutter(image, 5, -10, 0, 5, 10, 0, 15, 10, 0, 15, -10, 0);

			// The first segment is a half circle below (0,0)-(10,0) with centre (5,0). The cut at
			// x 5 meets it at (5,-5), and the cut at x 15 meets the line at (15,0). The pick at x
			// 12 removes what lies between. That leaves the quarter circle to (5,-5), bulge tan(pi
			// / 8), in the original polyline, and (15,0)-(20,0) in a second one.
			Assert.True(new EntityTrimTool(image, cutter).Trim(poly, new DPoint(12, 0, 0)));

			CADPolyLine[] polys = All<CADPolyLine>(image);
			Assert.Equal(2, polys.Length);
			Assert.Equal(2, poly.Vertexes.Count);
			AssertPoint(5, -5, poly.Vertexes[1].Point);
			Assert.Equal(Math.Tan(Math.PI / 8), ((CADVertex)poly.Vertexes[0]).Bulge, 6);
			Assert.Equal(new[] { new DPoint(15, 0, 0), new DPoint(20, 0, 0) }, polys[1].Vertexes.Select(v => v.Point));
		}

		[Fact]
		public void TrimmedClosedPolylineOpensAtTheCuts()
		{
			CADPolyLine square = Poly(true, 0, 0, 0, 10, 0, 0, 10, 10, 0, 0, 10, 0);
			CADImage image = Drawing(square);
			CADPolyLine cutter = Cutter(image, 5, -1, 0, 5, 11, 0);

			// The cutter meets the bottom at (5,0) and the top at (5,10). The pick on the right
			// side removes that half, so the square opens and runs from (5,10) round the left side
			// to (5,0).
			Assert.True(new EntityTrimTool(image, cutter).Trim(square, new DPoint(10, 5, 0)));

			Assert.False(square.Closed);
			Assert.Equal(new[] { new DPoint(5, 10, 0), new DPoint(0, 10, 0), new DPoint(0, 0, 0), new DPoint(5, 0, 0) },
				square.Vertexes.Select(v => v.Point));
		}

		[Fact]
		public void TrimmedSplineIsReplacedByItsTrimmedPolyline()
		{
			CADSpline spline = new CADSpline();
			spline.Controls.AddRange(new[] { new DPoint(0, 0, 0), new DPoint(3, 4, 0), new DPoint(6, -4, 0), new DPoint(9, 0, 0) });
			CADImage image = Drawing(spline);
			CADPolyLine cutter = Cutter(image, 7, -10, 0, 7, 10, 0);

			// The cut at x 7 with the pick at the end (9,0) leaves, in place of the spline, a
			// polyline from (0,0) to x 7 with a non-zero handle.
			Assert.True(new EntityTrimTool(image, cutter).Trim(spline, new DPoint(9, 0, 0)));

			CADPolyLine poly = (CADPolyLine)image.Converter.Entities.Single();
			AssertPoint(0, 0, poly.Vertexes[0].Point);
			Assert.Equal(7, poly.Vertexes.Last().Point.X, 6);
			Assert.NotEqual(0ul, poly.Handle);
		}
	}
}
