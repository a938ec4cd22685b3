// Stand-in for the external ACIS modeller and solid modelling library, which are not here.
// It loads nothing and reports both as missing, so the library's own ACIS parser decodes solids
// and the explode of regions, solids, bodies and surfaces reports false, as the code says.
using System.Text;

namespace CADImport
{
	public partial class CADConverter
	{
		/// <summary>
		/// Would add the entities of a modeller's drawing to owner; loads nothing here.
		/// </summary>
		public void LoadAcisFile(CADEntityCollection entities, CADACISEntity owner)
		{
		}

		/// <summary>
		/// Would load ACIS data through the modeller; loads nothing and reports false here.
		/// </summary>
		public static bool LoadAcisFile(StringBuilder data, string extension, ref CADImage image)
		{
			return false;
		}

		public static bool IsMarkupEnabled()
		{
			return false;
		}

		public static bool IsConnectedToAspose()
		{
			return false;
		}
	}
}
