/*
 * Describes one hatch pattern line: its angle, base point, offset, dash count and the values of
 * its lines. It can be copied and disposed.
 */
using System;

namespace CADImport {
	[Serializable]
	public class HatchPatternData : ICloneable, IDisposable {
		public float					lineAngle;
		public DPoint					baseP;
		public DPoint					offset;
		public int						dashNum;
		public CADCollection<double>	lines;
		public bool isDash;

		public HatchPatternData () {
		    lineAngle = 0f;
		    dashNum = 0;
            lines = null;
		    isDash = false;

		}
		#region ICloneable Members

		public object Clone () {
		    HatchPatternData	x = new HatchPatternData ();
		    x.baseP = baseP;
		    x.dashNum = dashNum;
		    x.isDash = isDash;
		    x.lineAngle = lineAngle;
			// The lines collection is cloned so the copy owns its own; when it is null, the copy
			// keeps the null set by its constructor.
			if (lines != null)
			    x.lines = (CADCollection<double>)lines.Clone ();
		    x.offset = offset;
		    return x;
		}

		#endregion

		#region IDisposable Members
		public void Dispose () {
			CADConst.DisposeObject (lines);
			lines = null;
		}

		#endregion
	}
}
