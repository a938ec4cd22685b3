/*
 * A large radial dimension whose only addition to its base is reporting
 * EntityType.DimensionRadialLarge.
 */
using System;
namespace CADImport
{
	/// <summary>
	/// Радиальный размер укрупнения
	/// </summary>
	[Serializable()]
	public class CADDimensionRadialLarge : CADDimension
	{
		public override EntityType EntType 
		{
			get 
			{
				return EntityType.DimensionRadialLarge;
			}
		}
	}
}
