/*
 * Arc entity tagged with the name of its drawing aperture. AssignEntity copies the base data, and
 * copies the name only when the source is an ApertureArc.
 */
using System;
using CADImport;

namespace GerberReader
{
	[Serializable()]
	internal class ApertureArc : CADArc
	{
		public string nameAperture;
		public ApertureArc()
		{
			nameAperture = string.Empty;
		}
        
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			if (source is ApertureArc)
			{
				nameAperture = (source as ApertureArc).nameAperture;
			}
		}
	}
}
