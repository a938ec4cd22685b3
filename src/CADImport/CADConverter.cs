using System;
using System.Collections.Generic;
using System.Text;
using CADImport.FaceModule;

namespace CADImport
{
	/// <summary>
	/// Holds a drawing's sections (entities, blocks, block records, layers, line types, styles),
	/// gives new entities their handles and loads entities.
	/// </summary>
	public partial class CADConverter
	{
		internal bool bTerminate;
		private ulong lastHandle = 0x10;
		private readonly Dictionary<ConvSection, CADSection> sections = new Dictionary<ConvSection, CADSection>();

		public CADConverter()
		{
			foreach (ConvSection section in Enum.GetValues(typeof(ConvSection)))
				sections[section] = new CADSection();
		}

		public CADEntityCollection Entities
		{
			get { return GetSection(ConvSection.Entities).Entities; }
		}

		public CADSection GetSection(ConvSection section)
		{
			return sections[section];
		}

		/// <summary>
		/// Gives the entity a new handle, unique in this drawing.
		/// </summary>
		public void OnCreate(CADEntity entity)
		{
			entity.Handle = ++lastHandle;
		}

		/// <summary>
		/// Loads the entity; one that has no handle yet gets one.
		/// </summary>
		public void Loads(CADEntity entity)
		{
			if (entity.Handle == 0)
				OnCreate(entity);
			entity.Loaded(this);
		}

		/// <summary>
		/// The layer of this name (the case does not count), made when the drawing lacks it.
		/// </summary>
		public CADLayer LayerByName(string name)
		{
			return ItemByName<CADLayer>(ConvSection.Layers, name);
		}

		/// <summary>
		/// The text style of this name (the case does not count), made when the drawing lacks it.
		/// </summary>
		public CADStyle StyleByName(string name)
		{
			return ItemByName<CADStyle>(ConvSection.Styles, name);
		}

		private T ItemByName<T>(ConvSection section, string name) where T : CADPenTableItem, new()
		{
			T result = FindByName<T>(section, name);
			if (result == null)
			{
				result = new T();
				result.Name = name;
				OnCreate(result);
				GetSection(section).AddEntity(result);
			}
			return result;
		}

		/// <summary>
		/// The item of this name (the case does not count) in the section, or null.
		/// </summary>
		internal T FindByName<T>(ConvSection section, string name) where T : CADPenTableItem
		{
			foreach (CADEntity entity in GetSection(section).Entities)
			{
				T item = entity as T;
				if (item != null && string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
					return item;
			}
			return null;
		}
	}
}
