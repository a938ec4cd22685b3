/*
 * Line entity tagged with the name of its drawing aperture. AssignEntity copies the base data, and
 * only from another ApertureLine does it also copy the name and the fields cfy and eij.
 */
using System;
using CADImport;

namespace GerberReader
{
	[Serializable()]
	internal class ApertureLine : CADLine
	{
		public string nameAperture;
		public ApertureLine()
		{
			nameAperture = string.Empty;
		}
		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			if (source is ApertureLine)
			{
				ApertureLine line = source as ApertureLine;
				nameAperture = line.nameAperture;
				cfy = line.cfy;
				eij = line.eij;
			}
		}
	}
}
