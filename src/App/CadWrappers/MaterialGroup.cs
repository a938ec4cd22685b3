namespace App.CadWrappers
{
	using System;
	using CADImport;

	/// <summary>
	/// Implements a group of entities that carries a default material.
	/// </summary>
	[Serializable]
	internal class MaterialGroup : CADGroup 
	{
		// default material of the entity array
		internal Material surfaceMaterial;
		public MaterialGroup()
		{
			// create the default material
			surfaceMaterial = new Material();
		}
		public override void Dispose() 
		{
			// Nulls the material's colour arrays before the group itself is disposed.
			surfaceMaterial.Clear();
			base.Dispose();
		}
	}
	
	/// <summary>
	/// Defines a material based on the phong model.
	/// </summary>
	internal class Material
	{
		// the diffuse reflection color, not used while null
		public float[]	DiffuseReflection;
		
		// the specular reflection color, default is 50% filling of the object
		public float[]	SpecularHighlight=new float[4]{0.5F,0.5F,0.5F,1F};
		
		// the ambient light color, not used while null
		public float[]	AmbientLight;
		
		// the shininess factor, default is 60
		public float	Shininess=60F;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public Material()
		{
		}

		/// <summary>
		/// Tests, if two material are the same
		/// </summary>
		/// <param name="material">the material that should be tested</param>
		/// <returns>true, if both materials are the same, false otherwise </returns>
		public bool Equal(Material material)
		{
			// A null material never equals this one.
			if(material==null)
				return false;
			bool	ret=true;
			// Short-circuits, so once one part differs the later comparisons are skipped.
			ret=ret&&SameValues(DiffuseReflection,material.DiffuseReflection);
			ret=ret&&SameValues(SpecularHighlight,material.SpecularHighlight);
			ret=ret&&SameValues(AmbientLight,material.AmbientLight);
			// Exact float comparison: 60F and 60.0001F count as different.
			ret=ret&&(Shininess==material.Shininess);
			return ret;
		}
		private static bool SameValues(float[] first, float[] second)
		{
			// Also true when both arrays are null, so two unused colours match.
			if(first==second)
				return true;
			// A null array never matches an allocated one, even if that one is all zeros.
			if(first==null||second==null||first.Length!=second.Length)
				return false;
			for(int i=0;i<first.Length;i++)
				if(first[i]!=second[i])
					return false;
			return true;
		}
		public void Clear()
		{
			// Shininess is kept; SpecularHighlight becomes null instead of its default, so a
			// cleared material no longer equals a new one.
			DiffuseReflection  = null;
			SpecularHighlight  = null;
			AmbientLight = null;
		}
	}
}
