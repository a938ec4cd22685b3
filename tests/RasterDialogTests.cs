/*
 * Checks SetRasterSizeForm, the dialog that picks a raster size and colour depth for an image.
 * Each test gives it an image with known extents and a current size, shows it, changes its radio
 * buttons or numeric boxes found by name, and reads SizeImage or ImagePixelFormat. The size
 * options are the current size, a limit along the long side, one pixel per unit, and a custom size
 * kept to the drawing's ratio. One test also loads translated texts from language files.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using CADImport;
using CADImport.CADImportForms;
using Xunit;

namespace Tests
{
	public class RasterDialogTests
	{
		// A drawing whose extents are width x height: one line across them.
		private static CADImage Image(double width, double height)
		{
			// The single line from the origin to (width, height) makes the extents exactly width
			// by height.
			CADImage image = new CADImage();
			CADLine line = new CADLine();
			line.Point = new DPoint(0, 0, 0);
			line.Point1 = new DPoint(width, height, 0);
			image.Converter.Entities.Add(line);
			image.Converter.Loads(line);
			image.GetExtents();
			return image;
		}

		private static SetRasterSizeForm Form(double width, double height, double currentWidth, double currentHeight)
		{
			SetRasterSizeForm form = new SetRasterSizeForm();
			form.Image = Image(width, height);
			form.CurrentSize = new DRect(0, 0, currentWidth, currentHeight);
			return form;
		}

		private static T Get<T>(Form form, string name) where T : Control
		{
			// The search goes through nested controls, and indexing the result throws if no
			// control has that name.
			return (T)form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void ShownDialogOffersTheCurrentSizeAndOkClosesWithOk()
		{
			using (SetRasterSizeForm form = Form(400, 200, 800, 400))
			{
				bool current = false, boxesEnabled = true;
				decimal width = 0, height = 0;
				// The handler reads the dialog's state while it is shown modally, then clicks OK,
				// which is what lets ShowDialog return.
				form.Shown += (s, e) =>
				{
					current = Get<RadioButton>(form, "rbCurrent").Checked;
					boxesEnabled = Get<NumericUpDown>(form, "dupWidth").Enabled || Get<NumericUpDown>(form, "dupHeight").Enabled;
					width = Get<NumericUpDown>(form, "dupWidth").Value;
					height = Get<NumericUpDown>(form, "dupHeight").Value;
					Get<Button>(form, "btok").PerformClick();
				};
				Assert.Equal(DialogResult.OK, form.ShowDialog());
				Assert.True(current);
				Assert.False(boxesEnabled);
				Assert.Equal(800m, width);
				Assert.Equal(400m, height);
				Assert.Equal(800, form.SizeImage.Width);
				Assert.Equal(400, form.SizeImage.Height);
			}
		}

		[Fact]
		public void WidthAndHeightKeepTheDrawingsRatio()
		{
			using (SetRasterSizeForm form = Form(400, 200, 800, 400))
			{
				form.Show();
				Get<RadioButton>(form, "rbCustom").Checked = true;
				NumericUpDown width = Get<NumericUpDown>(form, "dupWidth");
				NumericUpDown height = Get<NumericUpDown>(form, "dupHeight");
				// The drawing is 400 by 200, a ratio of 2 to 1, so a width of 1000 gives a height
				// of 500 and a height of 300 gives a width of 600.
				width.Value = 1000;
				Assert.Equal(500m, height.Value);
				height.Value = 300;
				Assert.Equal(600m, width.Value);
			}
		}

		[Theory]
		[InlineData(400, 200, 10000, 5000)]
		[InlineData(200, 400, 5000, 10000)]
		public void MaxGivesTheLimitAlongTheLongSide(double width, double height, double maxWidth, double maxHeight)
		{
			// With the limit of 10000 on the long side, 400 by 200 gives 10000 by 5000 and 200 by
			// 400 gives 5000 by 10000.
			using (SetRasterSizeForm form = Form(width, height, 800, 800))
			{
				form.Show();
				Get<RadioButton>(form, "rbMax").Checked = true;
				Assert.Equal(maxWidth, form.SizeImage.Width);
				Assert.Equal(maxHeight, form.SizeImage.Height);
				Assert.Equal((decimal)maxWidth, Get<NumericUpDown>(form, "dupWidth").Value);
				Assert.Equal((decimal)maxHeight, Get<NumericUpDown>(form, "dupHeight").Value);
				Assert.False(Get<NumericUpDown>(form, "dupWidth").Enabled);
			}
		}

		[Fact]
		public void CurrentSizeOverTheLimitIsDisabledAndMaxChecked()
		{
			using (SetRasterSizeForm form = Form(400, 200, 20000, 10000))
			{
				// 20000 by 10000 is over that limit, so the current option is disabled and the
				// maximum, 10000 by 5000, is chosen on showing.
				form.Show();
				Assert.False(Get<RadioButton>(form, "rbCurrent").Enabled);
				Assert.True(Get<RadioButton>(form, "rbMax").Checked);
				Assert.Equal(10000, form.SizeImage.Width);
				Assert.Equal(5000, form.SizeImage.Height);
			}
		}

		[Fact]
		public void OnePixelPerUnitAndCustomSizes()
		{
			using (SetRasterSizeForm form = Form(400, 200, 800, 400))
			{
				form.Show();
				// One pixel per unit gives the extents, 400 by 200; a custom width of 300 then
				// gives a height of 150 by the 2 to 1 ratio.
				Get<RadioButton>(form, "rbOne").Checked = true;
				Assert.Equal(400, form.SizeImage.Width, 6);
				Assert.Equal(200, form.SizeImage.Height, 6);

				Get<RadioButton>(form, "rbCustom").Checked = true;
				Assert.True(Get<NumericUpDown>(form, "dupWidth").Enabled);
				Get<NumericUpDown>(form, "dupWidth").Value = 300;
				Assert.Equal(300, form.SizeImage.Width);
				Assert.Equal(150, form.SizeImage.Height);
			}
		}

		[Fact]
		public void EachColourDepthGivesItsPixelFormat()
		{
			using (SetRasterSizeForm form = Form(400, 200, 800, 400))
			{
				form.Show();
				// 24 bits per pixel is the depth chosen on showing; each depth button then gives
				// its own format.
				Assert.Equal(PixelFormat.Format24bppRgb, form.ImagePixelFormat);
				string[] names = { "rb1Bt", "rb4Bt", "rb8Bt", "rb16Bt", "rb24Bt", "rb32Bt" };
				PixelFormat[] formats = { PixelFormat.Format1bppIndexed, PixelFormat.Format4bppIndexed,
					PixelFormat.Format8bppIndexed, PixelFormat.Format16bppRgb555, PixelFormat.Format24bppRgb,
					PixelFormat.Format32bppRgb };
				for (int i = 0; i < names.Length; i++)
				{
					Get<RadioButton>(form, names[i]).Checked = true;
					Assert.Equal(formats[i], form.ImagePixelFormat);
				}
			}
		}

		[Fact]
		public void LanguageFileTranslatesTheFormsTexts()
		{
			string dir = Path.Combine(Path.GetTempPath(), "RasterDialogTests");
			Directory.CreateDirectory(dir);
			// Both files go into a temporary folder. de.lng puts Cancel under another form's
			// section, so only its OK and Size entries apply to this form.
			File.WriteAllText(Path.Combine(dir, "de.lng"),
				"[SetRasterSizeForm]\nOK=Gut\nSize=Größe\n[OtherForm]\nCancel=Abbrechen\n");
			File.WriteAllText(Path.Combine(dir, "fr.lng"), "[SetRasterSizeForm]\nCancel=Annuler\n");
			using (SetRasterSizeForm form = Form(400, 200, 800, 400))
			{
				string ok = null, cancel = null;
				// The Load handler reads the button texts and closes the form, so ShowDialog
				// returns without a click; the texts are already translated by then.
				form.Load += (s, e) =>
				{
					ok = Get<Button>(form, "btok").Text;
					cancel = Get<Button>(form, "btcancel").Text;
					form.Close();
				};
				// The folder is set first, since the LngFileName setter is expected to throw
				// FileNotFoundException for a file it cannot find there.
				form.MultipleLanguagesPath = dir;
				form.LngFileName = "de.lng";
				form.ShowDialog();
				Assert.Equal("de.lng", form.LngFileName);
				Assert.Equal("Gut", ok);
				Assert.Equal("Größe", form.Text);
				Assert.Equal("Cancel", cancel);

				// Shown again with another language: the texts it lacks are the form's own again.
				form.LngFileName = "fr.lng";
				form.ShowDialog();
				Assert.Equal("OK", ok);
				Assert.Equal("Annuler", cancel);
				Assert.Equal("Size", form.Text);

				Assert.Throws<FileNotFoundException>(() => form.LngFileName = "missing.lng");
			}
		}

		[Fact]
		public void NoImageClosesTheForm()
		{
			// ShowDialog returns only once the form has closed: nothing here clicks a button.
			using (SetRasterSizeForm form = new SetRasterSizeForm())
				Assert.Equal(DialogResult.Cancel, form.ShowDialog());
		}
	}
}
