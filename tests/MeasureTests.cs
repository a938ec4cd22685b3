/*
 * Drives the measuring tools through a bare Control whose protected event methods are called
 * directly, then checks what the current ruler reports. Every test shares one image and one
 * canvas, which the constructor passes to MeasuresTools.getInstance. The constructor also switches
 * the three rulers off before the test picks one with SetCurrentRuler. Points are pixels of the
 * 100 x 100 draw area, sent as presses, releases and moves in the order a user would make them.
 */
using System.Drawing;
using System.Windows.Forms;
using CADImport;
using CADImport.Professional;
using Editing;
using Xunit;

namespace Tests
{
	public class MeasureTests
	{
		// A control whose mouse, key and paint events the tests raise.
		private class Canvas : Control
		{
			/// <summary>
			/// Each call raises the control's event at once, with no window or message loop;
			/// presses and releases count one click and a plain move none.
			/// </summary>
			public void Down(MouseButtons button, int x, int y) { OnMouseDown(new MouseEventArgs(button, 1, x, y, 0)); }
			public void Up(MouseButtons button, int x, int y) { OnMouseUp(new MouseEventArgs(button, 1, x, y, 0)); }
			public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
			public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
			public void PaintOn(Graphics g) { OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, 100, 100))); }

			// A left click at the pixel, after moving there.
			public void ClickAt(int x, int y) { MoveTo(x, y); Down(MouseButtons.Left, x, y); Up(MouseButtons.Left, x, y); }
		}

		// MeasuresTools keeps the first image and control it is given, so all tests share them.
		// The drawing spans (-1,-1)-(9,9) on 100 x 100 pixels: 10 pixels a unit, y up.
		private static readonly Canvas canvas = new Canvas();
		/// <summary>
		/// With extents (-1,-1)-(9,9) on 100 pixels, pixel x is (X + 1) * 10 and pixel y is 100 -
		/// (Y + 1) * 10. So A (10,90) is (0,0), B (40,90) is (3,0) and C (40,50) is (3,4), giving
		/// sides 3, 4 and 5, a perimeter of 12 and an area of 6.
		/// </summary>
		private static readonly CADImage image = MakeImage();
		// The triangle (0,0), (3,0), (3,4) in pixels.
		private const int Ax = 10, Ay = 90, Bx = 40, By = 90, Cx = 40, Cy = 50;
		private readonly MeasuresTools tools;

		public MeasureTests()
		{
			tools = MeasuresTools.getInstance(image, canvas);
			tools.SetRuler(false);
			tools.SetPolyRuler(false);
			tools.SetAreaRuler(false);
		}

		private static CADImage MakeImage()
		{
			CADImage result = new CADImage();
			CADLine line = new CADLine { Point = new DPoint(-1, -1, 0), Point1 = new DPoint(9, 9, 0) };
			result.Converter.Entities.Add(line);
			result.Converter.Loads(line);
			result.GetExtents();
			result.DrawRect = new RectangleF(0, 0, 100, 100);
			return result;
		}

		[Fact]
		public void LineRulerMeasuresOneSideOfA345Triangle()
		{
			tools.SetCurrentRuler(RulerType.Ruler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Cx, Cy);
			IRulerMeasure ruler = tools.CurrentRuler;
			Assert.True(ruler.IsFinished);
			// From (0,0) to (3,4) the distance is sqrt(3² + 4²) = 5, and the angle atan(4 / 3) is
			// 53.13 degrees to two places.
			Assert.Equal(5m, ruler.GetDistance());
			Assert.Equal(3m, ruler.GetDeltaX());
			Assert.Equal(4m, ruler.GetDeltaY());
			Assert.Equal(3m, ruler.GetCurrentX());
			Assert.Equal(4m, ruler.GetCurrentY());
			Assert.Equal(53.13m, ruler.GetAngle());
			// The angle part is built by concatenating 53.13m, so the expected text follows the
			// current culture's decimal separator.
			Assert.Equal("Segment 1: (0; 0) - (3; 4)| Distance = 5| Angle = " + 53.13m, ruler.GetCurrentSegmentMeasures());
		}

		[Fact]
		public void PolyRulerAddsTheSidesIntoThePerimeterAndAMiddleClickClosesIt()
		{
			tools.SetCurrentRuler(RulerType.PolyRuler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Bx, By);
			canvas.ClickAt(Cx, Cy);
			// The fourth click returns to A for sides 3, 4 and 5, but left clicks alone leave the
			// ruler open; only the middle press finishes it.
			canvas.ClickAt(Ax, Ay);
			Assert.False(tools.CurrentRuler.IsFinished);
			canvas.Down(MouseButtons.Middle, Ax, Ay);
			Assert.True(tools.CurrentRuler.IsFinished);
			Assert.Equal(12m, ((IPolyRulerMeasure)tools.CurrentRuler).GetPerimeter());
			Assert.EndsWith("| Perimeter = 12", tools.CurrentRuler.GetCurrentSegmentMeasures());
		}

		[Theory]
		[InlineData(RulerType.Ruler)]
		[InlineData(RulerType.PolyRuler)]
		public void ARulerDropsAPressThatHasNoSegment(RulerType type)
		{
			tools.SetCurrentRuler(type);
			// The second press at the same pixel could only start a zero-length segment. Both
			// ruler types are expected to keep no measures, and the poly ruler a zero perimeter.
			canvas.Down(MouseButtons.Left, Ax, Ay);
			canvas.Up(MouseButtons.Left, Ax, Ay);
			canvas.Down(MouseButtons.Left, Ax, Ay);
			Assert.Empty(tools.CurrentRuler.GetCurrentRulerMeasures());
			if (tools.CurrentRuler is IPolyRulerMeasure poly)
				Assert.Equal(0m, poly.GetPerimeter());
		}

		[Fact]
		public void AreaRulerGivesTheAreaOfTheClosedPolygon()
		{
			tools.SetCurrentRuler(RulerType.AreaRuler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Bx, By);
			canvas.ClickAt(Cx, Cy);
			// A middle press and release closes the triangle back to A: half of base 3 times
			// height 4 gives the area 6.
			canvas.Down(MouseButtons.Middle, Cx, Cy);
			canvas.Up(MouseButtons.Middle, Cx, Cy);
			Assert.True(tools.CurrentRuler.IsFinished);
			Assert.Equal(6m, ((IAreaRulerMeasure)tools.CurrentRuler).GetArea());
			Assert.EndsWith("| Area = 6", tools.CurrentRuler.GetCurrentSegmentMeasures());
			// A middle press on the finished figure does not reopen it.
			canvas.Down(MouseButtons.Middle, Cx, Cy);
			Assert.Equal(6m, ((IAreaRulerMeasure)tools.CurrentRuler).GetArea());
		}

		[Fact]
		public void EscapeClearsEverySegmentAndTheHistory()
		{
			tools.SetCurrentRuler(RulerType.Ruler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Cx, Cy);
			canvas.Key(Keys.Escape);
			Assert.Equal(0m, tools.CurrentRuler.GetDistance());
			Assert.Empty(tools.CurrentRuler.GetAllMeasures());
			Assert.Equal(string.Empty, tools.CurrentRuler.GetCurrentSegmentMeasures());
		}

		[Fact]
		public void MeasuresAreRoundedToThePrecision()
		{
			tools.SetCurrentRuler(RulerType.Ruler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Ax + 3, Ay - 2);
			// From (0,0) to (0.3,0.2): 0.3606 units at 33.690 degrees.
			Assert.Equal(0.36m, tools.CurrentRuler.GetDistance());
			Assert.Equal(33.69m, tools.CurrentRuler.GetAngle());
			Assert.Equal(0.3606, tools.CurrentRuler.GetOriginDistance(), 4);
		}

		[Fact]
		public void PaintingTheControlDrawsTheMeasuredSegment()
		{
			tools.SetCurrentRuler(RulerType.Ruler);
			canvas.ClickAt(Ax, Ay);
			canvas.ClickAt(Bx, By);
			using (Bitmap bitmap = new Bitmap(100, 100))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					canvas.PaintOn(g);
				}
				// The segment runs along pixel row 90 from x 10 to x 40, so (15, 90) lies on it
				// and must be red while (15, 20) must stay white.
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(15, 90).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(15, 20).ToArgb());
			}
		}

		[Fact]
		public void MarkerPaintDrawsItsGripSquareAndFillsTheHitMatrix()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				image.Painter.DrawTarget = g;
				image.Selector.SelectionMatrix.SetSize(100, 100);
				// The marker at drawing point (3,4) lands on pixel C (40,50); the 7 passed here is
				// expected back as the colour (255,0,0,7) at that pixel of the selection matrix.
				new Marker(null, 0, 7, new DPoint(3, 4, 0)).Paint(g, image);
				Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(Cx, Cy).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(Cx - 4, Cy).ToArgb());
				Assert.Equal(Color.FromArgb(255, 0, 0, 7).ToArgb(), image.Selector.SelectionMatrix.Bitmap.GetPixel(Cx, Cy).ToArgb());
				// A hidden marker and one outside the clip bounds draw nothing.
				new Marker(null, 0, 0, new DPoint(6, 4, 0)) { Visible = false }.Paint(g, image);
				// The hidden marker would land on (70,50); the next one, at (7,4), lands on
				// (80,50), right of the clip that ends at x 50.
				g.SetClip(new Rectangle(0, 0, 50, 100));
				new Marker(null, 0, 0, new DPoint(7, 4, 0)).Paint(g, image);
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(70, Cy).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(80, Cy).ToArgb());
			}
		}
	}
}
