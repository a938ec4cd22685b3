/*
 * Point entity tagged with the name of its drawing aperture. AssignEntity copies the base data,
 * and copies the name only when the source is an AperturePoint.
 */
using System;
using CADImport;

namespace GerberReader
{
	[Serializable()]
	internal class AperturePoint : CADPoint
	{
		public string nameAperture;
		public AperturePoint()
		{
			nameAperture = string.Empty;
		}
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			if (source is AperturePoint)
			{
				nameAperture = (source as AperturePoint).nameAperture;
			}
		}
	}
}
