/*
 * Sequential-layout struct of paragraph layout values. Initial allocates sixteen tab slots, and
 * Dispose drops the array.
 */
using System;
using System.Runtime.InteropServices;

namespace CADImport {
		[StructLayout (LayoutKind.Sequential)]
		[Serializable]
		internal struct ParagraphParams : IDisposable {

		public bool
			isFirstLine,
			isFirstText;
		public double
			i,
			l;
		public int t;
		public float[]	tabs;
		public int		tabsCount;

		internal string	symb;
		internal double forcedStepY;
		internal double	paragraphStepY;
		internal double	reduceRect;
		/// <summary>
		/// Must run before tabs is used, because a default struct leaves tabs null.
		/// </summary>
		public void Initial () {
			tabs = new float [16];
		}
		#region IDisposable Members

		public void Dispose () {
			tabs = null;
		}

		#endregion
	}
}
