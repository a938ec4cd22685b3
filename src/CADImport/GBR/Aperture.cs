/*
 * Holds one aperture definition: its shape type, size values and name.
 */
using System.Collections;

namespace CADImport.GBR
{
	public class Aperture
	{
		public ApertureType type;
		public ArrayList values;
		public string name;
	}
}
