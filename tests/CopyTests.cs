/*
 * Checks copying entities from one drawing into another with CopyToOtherImageTool and
 * EntityCopier. Each copy gets its own handle and is placed in the target. The layers, line types,
 * text styles and blocks a copy refers to are taken from the target by name, in any letter case,
 * or recreated there when absent. The source drawing must stay unchanged, and an empty selection
 * or a missing target yields no copies. A copier also reuses a dimension style it has already
 * copied.
 */
using System.Collections.Generic;
using CADImport;
using CADImport.FaceModule;
using CADImport.Professional;
using Editing;
using Xunit;

namespace Tests
{
	public class CopyTests
	{
		private static T Add<T>(CADImage image, T entity) where T : CADEntity
		{
			image.Converter.Entities.Add(entity);
			image.Converter.Loads(entity);
			return entity;
		}

		private static CADLine Line(CADImage image, string layer)
		{
			// A line from (1,2) to (5,7) on the named layer, which the given drawing's converter
			// supplies.
			CADLine line = new CADLine { Point = new DPoint(1, 2, 0), Point1 = new DPoint(5, 7, 0) };
			line.Layer = image.Converter.LayerByName(layer);
			return Add(image, line);
		}

		private static CADInsert InsertOfBlock(CADImage image, string name)
		{
			CADBlock block = new CADBlock { Name = name };
			block.AddEntity(Line(image, "A"));
			// The line built by Line was also registered as a drawing entity. Removing it leaves
			// the line only inside the block, so the source holds just the insert.
			image.Converter.Entities.Remove(block.Entities[0]);
			image.Converter.GetSection(ConvSection.Blocks).AddEntity(block);
			// The block goes into the Blocks section before the insert that refers to it is added
			// and loaded.
			return Add(image, new CADInsert { Block = block, Point = new DPoint(10, 0, 0) });
		}

		[Fact]
		public void CopyEntitiesPutsACopyOfALineWithItsLayerIntoTheTarget()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADLine line = Line(source, "A");
			CADEntityCollection ents = new CADEntityCollection();
			ents.Add(line);

			List<CADEntity> copies = new CopyToOtherImageTool(target).CopyEntities(ents);

			CADLine copy = Assert.IsType<CADLine>(Assert.Single(copies));
			Assert.NotSame(line, copy);
			Assert.Equal(line.Point, copy.Point);
			Assert.Equal(line.Point1, copy.Point1);
			// The copy has a new handle, and the target layout finds it under that handle.
			Assert.NotEqual(line.Handle, copy.Handle);
			Assert.Same(copy, target.CurrentLayout.Entities[copy.Handle]);
			Assert.False(copy.Box.IsBad);
			// The layer is recreated in the target under the same name, as the only layer there.
			Assert.NotSame(line.Layer, copy.Layer);
			Assert.Same(copy.Layer, Assert.Single(target.Converter.GetSection(ConvSection.Layers).Entities));
			Assert.Equal("A", copy.Layer.Name);
		}

		[Fact]
		public void ASubclassStaysItsOwnType()
		{
			CADImage source = new CADImage();
			CADMText text = Add(source, new CADMText { Text = "note", Point = new DPoint(3, 4, 0) });

			// A CADMText stays a CADMText when copied, keeping its text and position.
			CADMText copy = Assert.IsType<CADMText>(new CopyToOtherImageTool(new CADImage()).CopyEntity(text));

			Assert.Equal("note", copy.Text);
			Assert.Equal(text.Point, copy.Point);
		}

		[Fact]
		public void AClosedPolylineCopiesClosed()
		{
			CADPolyLine poly = new CADPolyLine { Closed = true };
			poly.AddEntity(new CADVertex { Point = new DPoint(0, 0, 0) });
			poly.AddEntity(new CADVertex { Point = new DPoint(5, 0, 0) });
			Add(new CADImage(), poly);

			Assert.True(((CADPolyLine)new CopyToOtherImageTool(new CADImage()).CopyEntity(poly)).Closed);
		}

		[Fact]
		public void ATargetLayerOfTheSameNameInAnyCaseIsTaken()
		{
			CADImage source = new CADImage(), target = new CADImage();
			// The existing target layer "a" matches the source layer "A" regardless of case, so no
			// second layer is made.
			CADLayer own = target.Converter.LayerByName("a");

			CADEntity copy = new CopyToOtherImageTool(target).CopyEntity(Line(source, "A"));

			Assert.Same(own, copy.Layer);
			Assert.Single(target.Converter.GetSection(ConvSection.Layers).Entities);
		}

		[Fact]
		public void LineTypeAndTextStylesAreCreatedInTheTargetWithTheirData()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADStyle style = source.Converter.StyleByName("S");
			CADLineType dash = new CADLineType { Name = "DASH" };
			dash.Elements.Add(new LTypeElementStruct(1) { Dash = 0.5, Style = style });
			CADText text = Add(source, new CADText { Text = "t", Style = style, LineType = dash });

			CADText copy = (CADText)new CopyToOtherImageTool(target).CopyEntity(text);

			// The line type and style are recreated in the target, with the dash length kept. The
			// copied element points at the target style, while the source element still points at
			// the source style.
			Assert.NotSame(dash, copy.LineType);
			Assert.Same(copy.LineType, Assert.Single(target.Converter.GetSection(ConvSection.LTypes).Entities));
			Assert.Equal(0.5, Assert.Single(copy.LineType.Elements).Dash);
			Assert.Same(copy.Style, target.Converter.StyleByName("S"));
			Assert.NotSame(style, copy.Style);
			Assert.Same(copy.Style, copy.LineType.Elements[0].Style);
			Assert.Same(style, dash.Elements[0].Style);
		}

		[Fact]
		public void AnInsertBringsACopyOfItsBlock()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADInsert insert = InsertOfBlock(source, "B");

			CADInsert copy = (CADInsert)new CopyToOtherImageTool(target).CopyEntity(insert);

			// The block is copied along with its line, whose layer maps to the target's "A". Equal
			// left box edges show the copy sits where the insert did.
			CADBlock block = (CADBlock)Assert.Single(target.Converter.GetSection(ConvSection.Blocks).Entities);
			Assert.Same(block, copy.Block);
			Assert.NotSame(insert.Block, block);
			Assert.Equal("B", block.Name);
			CADLine part = Assert.IsType<CADLine>(Assert.Single(block.Entities));
			Assert.NotSame(insert.Block.Entities[0], part);
			Assert.Equal(((CADLine)insert.Block.Entities[0]).Point1, part.Point1);
			Assert.Same(target.Converter.LayerByName("A"), part.Layer);
			Assert.Equal(insert.Box.left, copy.Box.left);
		}

		[Fact]
		public void AnInsertTakesTheTargetsBlockOfThatName()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADBlock own = new CADBlock { Name = "b" };
			target.Converter.GetSection(ConvSection.Blocks).AddEntity(own);

			CADInsert copy = (CADInsert)new CopyToOtherImageTool(target).CopyEntity(InsertOfBlock(source, "B"));

			// The target block named "b" is used for the source block "B" instead of a copy.
			Assert.Same(own, copy.Block);
			Assert.Single(target.Converter.GetSection(ConvSection.Blocks).Entities);
		}

		[Fact]
		public void TheSourceDrawingIsUnchanged()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADInsert insert = InsertOfBlock(source, "B");
			CADLayer layer = source.Converter.LayerByName("A");
			CADEntity part = insert.Block.Entities[0];
			ulong handle = insert.Handle;
			int layers = source.Converter.GetSection(ConvSection.Layers).Count;

			CADEntity copy = new CopyToOtherImageTool(target).CopyEntity(insert);
			// Changing the copy must not reach back into the source. The source's entity, handle,
			// point, block part, layer and section counts are all checked afterwards.
			copy.ChangeEntity(5, 5, 0, target.Converter);

			Assert.Same(insert, Assert.Single(source.Converter.Entities));
			Assert.Equal(handle, insert.Handle);
			Assert.Equal(new DPoint(10, 0, 0), insert.Point);
			Assert.Same(part, Assert.Single(insert.Block.Entities));
			Assert.Same(layer, part.Layer);
			Assert.Equal(layers, source.Converter.GetSection(ConvSection.Layers).Count);
			Assert.Single(source.Converter.GetSection(ConvSection.Blocks).Entities);
		}

		[Fact]
		public void NothingToCopyOrNoTargetGivesNoCopy()
		{
			Assert.Empty(new CopyToOtherImageTool(new CADImage()).CopyEntities(new CADEntityCollection()));
			CopyToOtherImageTool noTarget = new CopyToOtherImageTool(null);
			// With no target, activating the tool fails and CopyEntity returns null.
			Assert.False(noTarget.ActivateTool());
			Assert.Null(noTarget.CopyEntity(new CADLine()));
		}

		[Fact]
		public void CloneBlockrecordsAddsTheSourcesRecordsByReference()
		{
			CADImage source = new CADImage(), target = new CADImage();
			CADBlockRecord record = new CADBlockRecord { Name = "B" };
			source.Converter.GetSection(ConvSection.BlockRecords).AddEntity(record);

			new CopyToOtherImageTool(target).CloneBlockrecords(source);

			// Block records are added to the target by reference, not copied.
			Assert.Same(record, Assert.Single(target.Converter.GetSection(ConvSection.BlockRecords).Entities));
		}

		[Fact]
		public void ADimensionStyleCopiesIntoAnotherConverterOnce()
		{
			CADConverter dest = new CADConverter();
			CADDimensionStyle style = new CADDimensionStyle { Name = "D", Handle = 0x99 };
			EntityCopier copier = new EntityCopier(null);

			CADDimensionStyle copy = copier.CreateCopyDimStyle(style, dest);

			Assert.NotSame(style, copy);
			Assert.Equal("D", copy.Name);
			// The style is recreated with a new handle in the destination's DimStyles section. A
			// second call returns the same copy and adds nothing.
			Assert.NotEqual(style.Handle, copy.Handle);
			Assert.Same(copy, Assert.Single(dest.GetSection(ConvSection.DimStyles).Entities));
			Assert.Same(copy, copier.CreateCopyDimStyle(style, dest));
		}

		[Fact]
		public void CreateCopyConvPutsTheCopyIntoTheConverter()
		{
			CADConverter dest = new CADConverter();
			CADLine line = Line(new CADImage(), "A");

			// The copy goes into the destination's entity list, on that converter's own layer "A".
			CADEntity copy = new EntityCopier(null).CreateCopyConv(line, dest, new EntityCopyContext(), false);

			Assert.Same(copy, Assert.Single(dest.Entities));
			Assert.Same(dest.LayerByName("A"), copy.Layer);
		}
	}
}
