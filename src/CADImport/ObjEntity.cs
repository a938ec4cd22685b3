using System;
using System.ComponentModel;
using System.Drawing;

namespace CADImport
{
	/// <summary>
	/// Shows an entity in a PropertyGrid: its extents, colour, layer and line weight. An edit is
	/// written to the entity, which cadImage's converter then loads again. The wrappers of
	/// App.CadWrappers (EntityWrapper is this class under their name) add the properties of each
	/// entity type; ObjEntities shows a set of entities.
	/// </summary>
	public class ObjEntity
	{
		/// <summary>
		/// The drawing the shown entities belong to; set it before an edit.
		/// </summary>
		public static CADImage cadImage;
		protected CADEntity entity;
		private readonly CADEntityCollection entities;

		internal ObjEntity(CADEntity entity)
		{
			this.entity = entity;
			entities = new CADEntityCollection();
			entities.Add(entity);
			Initialize();
		}

		/// <summary>
		/// Shows no single entity: the extents are those of all the entities of the list.
		/// </summary>
		public ObjEntity(CADEntityCollection entities)
		{
			this.entities = entities;
		}

		[Browsable(false)]
		public CADEntity EntityBase
		{
			get { return entity; }
		}

		[Category("Extents"), Description("Gets the largest Y of the entity.")]
		public virtual double Top
		{
			get { return Edge(1, true); }
		}

		[Category("Extents"), Description("Gets the smallest Y of the entity.")]
		public virtual double Bottom
		{
			get { return Edge(1, false); }
		}

		[Category("Extents"), Description("Gets the smallest X of the entity.")]
		public virtual double Left
		{
			get { return Edge(0, false); }
		}

		[Category("Extents"), Description("Gets the largest X of the entity.")]
		public virtual double Right
		{
			get { return Edge(0, true); }
		}

		[Category("Extents"), Description("Gets the smallest Z of the entity.")]
		public virtual double Z1
		{
			get { return Edge(2, false); }
		}

		[Category("Extents"), Description("Gets the largest Z of the entity.")]
		public virtual double Z2
		{
			get { return Edge(2, true); }
		}

		/// <summary>
		/// The colour as text: its name, or its red, green and blue values.
		/// </summary>
		[Category("Common"), Description("Gets or sets the color of the entity as text: its name or its R, G, B values.")]
		public virtual string Color_type
		{
			get { return new ColorConverter().ConvertToString(null, CADConst.culture, Color); }
			set { Color = (Color)new ColorConverter().ConvertFromString(null, CADConst.culture, value); }
		}

		[Category("Common"), Description("Gets or sets the line weight of the entity.")]
		public virtual string Line_weight
		{
			get { return entity.LineWeight.ToString(CADConst.culture); }
			set
			{
				entity.LineWeight = double.Parse(value, CADConst.culture);
				ReloadEntity();
			}
		}

		[Category("Common"), Description("Gets or sets the layer of the entity.")]
		public virtual string Layer
		{
			get { return entity.Layer != null ? entity.Layer.Name : string.Empty; }
			set
			{
				entity.Layer = cadImage.Converter.LayerByName(value);
				ReloadEntity();
			}
		}

		[Category("Common"), Description("Gets or sets a color of an entity.")]
		public virtual Color Color
		{
			get { return entity.Color; }
			set
			{
				entity.Color = value;
				ReloadEntity();
			}
		}

		/// <summary>
		/// Builds the values the grid shows from the entity; the wrappers add theirs.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// The value rounded to CADConst.RoundDigits places for the grid.
		/// </summary>
		protected float ConvertFrom(float value)
		{
			return (float)Math.Round(value, CADConst.RoundDigits);
		}

		protected double ConvertFrom(double value)
		{
			return Math.Round(value, CADConst.RoundDigits);
		}

		/// <summary>
		/// Loads the edited entity again, so what it shows follows the edit.
		/// </summary>
		protected void ReloadEntity()
		{
			cadImage.Converter.Loads(entity);
		}

		/// <summary>
		/// The largest or smallest coordinate (0 X, 1 Y, 2 Z) of the points that bound the
		/// entities; 0 when they have none.
		/// </summary>
		private double Edge(int coordinate, bool largest)
		{
			double result = 0;
			bool found = false;
			foreach (CADEntity ent in entities)
				foreach (DPoint p in ent.GetBoxPoints())
				{
					if (!found || (largest ? p[coordinate] > result : p[coordinate] < result))
						result = p[coordinate];
					found = true;
				}
			return result;
		}
	}
}
