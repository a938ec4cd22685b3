namespace CADImport.FaceModule
{
	/// <an>
	/// Оси координат
	/// </an>
	public enum Axes
	{
		/// <summary>
		/// Explicit values keep X, Y, Z numbered 0, 1, 2 regardless of order.
		/// </summary>
		X = 0,  // Ox
		Y = 1,  // Oy
		Z = 2   // Oz
	}
}
