/*
 * Checks that the editable wrappers CADImportFace.EntLowToEntity returns write their edits back to
 * the entities, either singly or through ObjEntities over several. Every test first calls
 * NewImage, which puts the new image in the static ObjEntity.cadImage, and adds entities with Add.
 * Points travel as Point3D values whose type converter reads and writes "x; y; z" text, the same
 * converter the property grid uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using App.CadWrappers;
using CADImport;
using CADImport.FaceModule;
using Xunit;

namespace Tests
{
	public class PropertiesTests
	{
		private static CADImage NewImage()
		{
			CADImage image = new CADImage();
			// The image is stored in a static field that each test replaces before it wraps any
			// entity.
			ObjEntity.cadImage = image;
			return image;
		}

		private static T Add<T>(CADImage image, T entity) where T : CADEntity
		{
			// Each entity is loaded before it joins the converter's list, and it comes back typed
			// as T so the test keeps its concrete type.
			image.Converter.Loads(entity);
			image.Converter.Entities.Add(entity);
			return entity;
		}

		[Fact]
		public void EditedLineStartPointMovesTheLine()
		{
			CADImage image = NewImage();
			CADLine line = Add(image, new CADLine { Point = new DPoint(0, 0, 0), Point1 = new DPoint(10, 0, 0) });
			LineWrapper wrapper = (LineWrapper)CADImportFace.EntLowToEntity(line);

			// Setting Y on the returned Start_point moves line.Point itself and refreshes its box:
			// from (0,5) to (10,0) the top is 5.
			wrapper.Start_point.Y = 5;
			Assert.Equal(new DPoint(0, 5, 0), line.Point);
			Assert.Equal(5, line.Box.top);

			wrapper.End_point = (Point3D)TypeDescriptor.GetConverter(typeof(Point3D)).ConvertFromString("3; 4; 1");
			Assert.Equal(new DPoint(3, 4, 1), line.Point1);
		}

		[Fact]
		public void SharedPropertiesShowVariesAndAnEditReachesEveryEntity()
		{
			CADImage image = NewImage();
			CADLine line = Add(image, new CADLine { Layer = image.Converter.LayerByName("A"), LineWeight = 0.25 });
			CADCircle circle = Add(image, new CADCircle { Layer = image.Converter.LayerByName("B"), Radius = 1 });
			ObjEntities all = new ObjEntities(new CADEntityCollection { line, circle });

			// The two entities differ in layer and line weight, so those read "*Varies*", while
			// their colour agrees; Groups counts one of each type.
			Assert.Equal("*Varies*", all.Layer);
			Assert.Equal("*Varies*", all.Line_weight);
			Assert.Equal("Black", all.Color_type);
			Assert.Equal(new[] { "CADLine (1)", "CADCircle (1)" }, all.Groups.ConvertAll(g => g.ToString()));

			// Setting the shared Layer gives both entities the one layer object LayerByName
			// returns for "C", and the text "0.5" becomes the weight 0.5.
			all.Layer = "C";
			all.Line_weight = "0.5";
			Assert.Same(image.Converter.LayerByName("C"), line.Layer);
			Assert.Same(line.Layer, circle.Layer);
			Assert.Equal("C", all.Layer);
			Assert.Equal(0.5, circle.LineWeight);

			ObjEntities none = new ObjEntities(new CADEntityCollection());
			Assert.Equal("*Varies*", none.Color_type);
			Assert.Equal("*Varies*", none.Layer);
			Assert.Equal("*Varies*", none.Line_weight);
		}

		[Fact]
		public void InsertAngleTurnsItsAttributesAboutTheInsert()
		{
			CADImage image = NewImage();
			CADInsert insert = new CADInsert { Point = new DPoint(10, 10, 0) };
			CADAttrib single = new CADAttrib { Point = new DPoint(12, 10, 0) };
			CADAttrib aligned = new CADAttrib { Point = new DPoint(12, 10, 0), Point1 = new DPoint(14, 10, 0) };
			insert.AddEntity(single);
			insert.AddEntity(aligned);
			Add(image, insert);

			((InsertWrapper)CADImportFace.EntLowToEntity(insert)).Angle = 90;

			// Turning 90 degrees about the insert point (10,10) moves the attrib 2 to its right up
			// to (10,12), and moves the aligned attrib's second point, 4 to the right, to (10,14).
			Assert.Equal(90, insert.Rotation);
			Assert.Equal(90, single.Angle);
			Assert.Equal(10, single.Point.X, 9);
			Assert.Equal(12, single.Point.Y, 9);
			Assert.Equal(10, aligned.Point1.X, 9);
			Assert.Equal(14, aligned.Point1.Y, 9);
		}

		[Fact]
		public void PointEditsMoveWhatTheyShow()
		{
			CADImage image = NewImage();
			CADInsert insert = new CADInsert();
			CADAttrib attrib = new CADAttrib { Point = new DPoint(1, 0, 0) };
			insert.AddEntity(attrib);
			Add(image, insert);
			((InsertWrapper)CADImportFace.EntLowToEntity(insert)).Location.X = 5;
			// Moving the insert from (0,0) to x 5 carries its attrib from (1,0) to (6,0).
			Assert.Equal(new DPoint(6, 0, 0), attrib.Point);

			CADEllipse ellipse = Add(image, new CADEllipse { Point = new DPoint(1, 1, 0), SMAxis = new DPoint(2, 0, 0) });
			((EllipseWrapper)CADImportFace.EntLowToEntity(ellipse)).Radial_point.Y = 4;
			// Radial_point is expected as the centre (1,1) plus SMAxis (2,0), that is (3,1). With
			// Y set to 4 it is (3,4), and less the centre SMAxis becomes (2,3).
			Assert.Equal(new DPoint(2, 3, 0), ellipse.SMAxis);

			CADSolid solid = Add(image, new CADSolid());
			SolidWrapper wrapper = (SolidWrapper)CADImportFace.EntLowToEntity(solid);
			wrapper.ThirdVertex = new Point3D(new DPoint(5, 5, 0));
			wrapper.FirstVertex.X = 7;
			// FirstVertex edits Point and ThirdVertex edits Point2, whether the whole point is
			// replaced or one coordinate is set.
			Assert.Equal(new DPoint(7, 0, 0), solid.Point);
			Assert.Equal(new DPoint(5, 5, 0), solid.Point2);
		}

		[Fact]
		public void DimensionContentsEditsTheMTextOfItsBlock()
		{
			CADImage image = NewImage();
			CADMText text = new CADMText { Text = "10" };
			CADDimension dimension = new CADDimension { Block = new CADBlock() };
			dimension.Block.AddEntity(text);
			Add(image, dimension);
			DimensionWrapper wrapper = (DimensionWrapper)CADImportFace.EntLowToEntity(dimension);

			Assert.Equal("10", wrapper.Contents);
			wrapper.Contents = "12";
			Assert.Equal("12", text.Text);
		}

		[Fact]
		public void TextStyleTakesOnlyAStyleTheDrawingHas()
		{
			CADImage image = NewImage();
			CADStyle bold = image.Converter.StyleByName("Bold");
			CADText text = Add(image, new CADText());
			TextEntityWrapper wrapper = (TextEntityWrapper)CADImportFace.EntLowToEntity(text);

			wrapper.TextStyle = "Missing";
			Assert.Null(text.Style);
			wrapper.TextStyle = "bold";
			// A name the drawing lacks leaves Style null. "bold" finds the style made as "Bold",
			// so the lookup ignores case and returns that same object.
			Assert.Same(bold, text.Style);
		}

		[Fact]
		public void EntLowToEntityPicksTheWrapperOfTheMostDerivedType()
		{
			NewImage();
			// The most derived type wins: a CADMInsert gets MInsertWrapper, a CADTrace gets
			// SolidWrapper, and a circle gets the plain EntityWrapper.
			Assert.IsType<MInsertWrapper>(CADImportFace.EntLowToEntity(new CADMInsert()));
			Assert.IsType<DimensionWrapper>(CADImportFace.EntLowToEntity(new CADDimension()));
			Assert.IsType<EllipseWrapper>(CADImportFace.EntLowToEntity(new CADEllipse()));
			Assert.IsType<AttdefRecordWrapper>(CADImportFace.EntLowToEntity(new CADAttrib()));
			Assert.IsType<TextEntityWrapper>(CADImportFace.EntLowToEntity(new CADText()));
			Assert.IsType<SolidWrapper>(CADImportFace.EntLowToEntity(new CADTrace()));
			Assert.IsType<EntityWrapper>(CADImportFace.EntLowToEntity(new CADCircle()));
		}

		[Fact]
		public void Point3DConverterReadsBackWhatItWritesAndRefusesBadText()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(Point3D));
			string text = converter.ConvertToString(new Point3D(new DPoint(1.5, -2, 3)));
			// Coordinates are written with "; " between them. Reading also takes ";" without
			// spaces but not spaces alone, which throw ArgumentException.
			Assert.Equal("1.5; -2; 3", text);
			Point3D point = (Point3D)converter.ConvertFromString(text);
			Assert.Equal(new DPoint(1.5, -2, 3), new DPoint(point.X, point.Y, point.Z));
			point = (Point3D)converter.ConvertFromString("10;20;30");
			Assert.Equal(new DPoint(10, 20, 30), new DPoint(point.X, point.Y, point.Z));
			Assert.Throws<ArgumentException>(() => converter.ConvertFromString("1.5 -2 3"));

			Assert.IsType<Point3DExt>(TypeDescriptor.GetConverter(typeof(Point3DExt)).ConvertFromString(text));
		}

		[Fact]
		public void PropertyGridListsTheSelectedWrapperProperties()
		{
			CADImage image = NewImage();
			CADLine line = Add(image, new CADLine { Point = new DPoint(1, 2, 3), Point1 = new DPoint(4, 5, 6) });
			using (Form form = new Form())
			{
				PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
				form.Controls.Add(grid);
				form.Show();
				// The grid sits on a shown form before its object is set. The loops below walk
				// from the selected item up to the root, then through each category's items, keyed
				// by label.
				grid.SelectedObject = CADImportFace.EntLowToEntity(line);

				GridItem root = grid.SelectedGridItem;
				while (root.Parent != null)
					root = root.Parent;
				Dictionary<string, GridItem> shown = new Dictionary<string, GridItem>();
				foreach (GridItem category in root.GridItems)
					foreach (GridItem item in category.GridItems)
						shown[item.Label] = item;

				Assert.Contains("Layer", shown.Keys);
				Assert.Contains("Thickness", shown.Keys);
				Assert.DoesNotContain("EntityBase", shown.Keys);
				GridItem start = shown["Start_point"];
				Assert.Equal("1; 2; 3", start.PropertyDescriptor.Converter.ConvertToString(start.Value));
			}
		}
	}
}
