/*
 * Lays one 32-bit int over two 16-bit halves, so a value can be split into words or rebuilt from
 * them without shifting.
 */
using System;
using System.Runtime.InteropServices;

namespace App.CadWrappers {
	[StructLayout (LayoutKind.Explicit)]
	class IntWordUnion {
		public IntWordUnion (int val) {
			word0 = word1;
			value = val;
		}
		[FieldOffset (0)]
		public int		value;
		[FieldOffset (0)]
		public UInt16	word0;
		[FieldOffset (2)]
		public UInt16	word1;
	}
}
