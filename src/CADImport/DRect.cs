using System;

namespace CADImport
{
	/// <summary>
	/// A rectangle in drawing units, y up: top is the larger y.
	/// </summary>
	[Serializable]
	public struct DRect
	{
		public double left;
		public double top;
		public double right;
		public double bottom;

		/// <summary>
		/// An empty rectangle: any point added to it becomes its extents.
		/// </summary>
		public static readonly DRect BadRect = new DRect(double.MaxValue, -double.MaxValue, -double.MaxValue, double.MaxValue);

		public DRect(double left, double top, double right, double bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public double Width
		{
			get { return right - left; }
			set { right = left + value; }
		}

		/// <summary>
		/// The height whichever of top and bottom is the larger: the raster dialog builds its
		/// pixel sizes as new DRect(0, 0, width, height).
		/// </summary>
		public double Height
		{
			get { return Math.Abs(top - bottom); }
			set { bottom = top - value; }
		}

		internal bool IsBad
		{
			get { return left > right; }
		}

		internal void Add(DPoint p)
		{
			left = Math.Min(left, p.X);
			right = Math.Max(right, p.X);
			bottom = Math.Min(bottom, p.Y);
			top = Math.Max(top, p.Y);
		}

		internal void Add(DRect r)
		{
			if (r.IsBad)
				return;
			Add(new DPoint(r.left, r.top, 0));
			Add(new DPoint(r.right, r.bottom, 0));
		}

		public static bool operator ==(DRect a, DRect b)
		{
			return a.left == b.left && a.top == b.top && a.right == b.right && a.bottom == b.bottom;
		}

		public static bool operator !=(DRect a, DRect b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is DRect && this == (DRect)obj;
		}

		public override int GetHashCode()
		{
			return left.GetHashCode() ^ top.GetHashCode() ^ right.GetHashCode() ^ bottom.GetHashCode();
		}
	}
}
