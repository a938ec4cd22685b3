/*
 * Builds a drawing in memory, prints it, then edits it with two tools and prints it again after
 * each edit. Entities reach the drawing through Add, which loads each one with the image's
 * converter and then places it in the current layout. Print walks that layout and reads the
 * extents, so GetExtents is called once the entities are in. The block is put in the converter's
 * Blocks section before the insert that refers to it is created. The insert is both selected and
 * added to the selected entities before the explode tool runs.
 */
using System;
using CADImport;
using CADImport.FaceModule;
using CADImport.Professional;

namespace ComposeDrawing
{
	/// <summary>
	/// Composes a small drawing (a layer, a line, an arc, a polyline with a bulge, a block and an
	/// insert of it), loads it and prints each entity and the drawing's extents; then explodes the
	/// insert and joins two touching lines into a polyline, printing the drawing after each step.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			CADImage image = new CADImage();
			CADConverter converter = image.Converter;
			CADLayer walls = converter.LayerByName("Walls");

			CADBlock block = new CADBlock { Name = "Door" };
			block.AddEntity(new CADLine { Point = new DPoint(0, 0, 0), Point1 = new DPoint(0, 2, 0) });
			block.AddEntity(new CADArc { Point = new DPoint(0, 0, 0), Radius = 2, StartAngle = 0, EndAngle = 90 });
			converter.GetSection(ConvSection.Blocks).AddEntity(block);

			// The bulge of 0.5 on the first vertex makes the segment to (10,10) an arc sweeping
			// 4·atan(0.5) ≈ 1.855 radians, about 106 degrees.
			CADPolyLine polyline = new CADPolyLine { Layer = walls };
			polyline.AddEntity(new CADVertex { Point = new DPoint(0, 10, 0), Bulge = 0.5 });
			polyline.AddEntity(new CADVertex { Point = new DPoint(10, 10, 0) });

			Add(image, new CADLine { Point = new DPoint(0, 0, 0), Point1 = new DPoint(10, 0, 0), Layer = walls });
			// Running from 270 to 90 degrees about (10,5) with radius 5, the arc starts at (10,0),
			// where the line ends, and ends at (10,10), where the polyline ends.
			Add(image, new CADArc { Point = new DPoint(10, 5, 0), Radius = 5, StartAngle = 270, EndAngle = 90 });
			Add(image, polyline);
			CADInsert insert = new CADInsert { Block = block, Point = new DPoint(4, 0, 0), Angle = 90 };
			Add(image, insert);
			image.GetExtents();
			Print("The drawing", image);

			image.Selector.DoSelectEntity(insert);
			image.SelectedEntities.Add(insert);
			new ExplodeTool(image).ActivateTool();
			Print("After exploding the insert", image);

			CADLine first = new CADLine { Point = new DPoint(0, 20, 0), Point1 = new DPoint(10, 20, 0), Layer = walls };
			// The second line starts at (10,20), where the first one ends; that shared point is
			// what the join works on.
			CADLine second = new CADLine { Point = new DPoint(10, 20, 0), Point1 = new DPoint(10, 30, 0), Layer = walls };
			Add(image, first);
			Add(image, second);
			new JoinTool(image, null).Join(first, second);
			image.GetExtents();
			Print("After joining two touching lines", image);
		}

		private static void Add(CADImage image, CADEntity entity)
		{
			image.Converter.Loads(entity);
			image.CurrentLayout.AddEntity(entity);
		}

		private static void Print(string title, CADImage image)
		{
			Console.WriteLine(title + ":");
			foreach (CADEntity entity in image.CurrentLayout.Entities)
			{
				// Handles are shown in hexadecimal, and entities of any type not tested below
				// print only this prefix.
				Console.Write("  {0} #{1:X} on layer {2}:", entity.EntType, entity.Handle, entity.Layer.Name);
				if (entity is CADLine)
					Console.Write(" from ({0}) to ({1})", Round(entity.Point), Round(((CADLine)entity).Point1));
				else if (entity is CADArc)
					Console.Write(" centre ({0}), radius {1}, from ({2}) to ({3})", entity.Point, ((CADArc)entity).Radius,
						Round(((CADArc)entity).StartPoint), Round(((CADArc)entity).EndPoint));
				else if (entity is CADPolyLine)
					foreach (CADVertex vertex in ((CADPolyLine)entity).Vertexes)
						Console.Write(" ({0}) bulge {1}", vertex.Point, vertex.Bulge);
				else if (entity is CADInsert)
					Console.Write(" block {0} at ({1}), angle {2}", ((CADInsert)entity).Block.Name, entity.Point, ((CADInsert)entity).Angle);
				Console.WriteLine();
			}
			Console.WriteLine("  extents: {0} x {1}", Math.Round(image.AbsWidth, 3), Math.Round(image.AbsHeight, 3));
		}

		/// <summary>
		/// Rounds each coordinate to three decimals, so trigonometric residue such as 3.06E-16
		/// prints as 0; arc centres and polyline vertices are printed unrounded.
		/// </summary>
		private static DPoint Round(DPoint p)
		{
			return new DPoint(Math.Round(p.X, 3), Math.Round(p.Y, 3), Math.Round(p.Z, 3));
		}
	}
}
