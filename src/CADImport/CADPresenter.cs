using System;

namespace CADImport
{
	/// <summary>
	/// Draws an image on the screen.
	/// </summary>
	public class CADPresenter
	{
		private readonly CADImage image;

		public CADPresenter(CADImage image)
		{
			this.image = image;
		}
	}
}
