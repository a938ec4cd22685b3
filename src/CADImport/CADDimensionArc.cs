/*
 * An angular dimension that differs from its base only by reporting EntityType.DimensionArc.
 */
using System;
namespace CADImport
{
	/// <summary>
	/// Угловой размер
	/// </summary>
	[Serializable()]
	public class CADDimensionArc : CADDimension
	{
		public override EntityType EntType 
		{
			get 
			{
				return EntityType.DimensionArc;
			}
		}
	}
}
