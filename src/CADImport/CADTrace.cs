/*
 * A wide segment that reuses the solid's data and reports EntityType.Trace instead.
 */
using System;
namespace CADImport
{
	///<summary>
	/// Широкий сегмент
	///</summary>
	[Serializable()]
	public class CADTrace : CADSolid
	{
		public override EntityType EntType 
		{
			get 
			{
				return EntityType.Trace;
			}
		}
	}
}
