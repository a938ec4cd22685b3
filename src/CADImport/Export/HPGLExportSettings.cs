/*
 * Adds a list of HPGL commands to ignore on top of the shared export settings, and copies that
 * list along when settings are assigned.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CADImport.Export {
	/// <summary>
	/// Export settings for HPGL format.
	/// </summary>
	public class HPGLExportSettings : ExportSettings {
	    public HPGLExportSettings () {
	        this.ignoreCmd = new List<HPGLCmd>();
	    }
	    public override void Assign (CADPresenterSettings settings) {
	        base.Assign(settings);
	        if (settings as HPGLExportSettings != null) {
			    HPGLExportSettings src = settings as HPGLExportSettings;
			    // The list is refilled rather than replaced, so callers holding the IgnoreCmd
			    // reference see the new contents.
			    this.ignoreCmd.Clear();
			    this.ignoreCmd.AddRange(src.ignoreCmd);
	        }
	    }
	    
		private System.Collections.Generic.List<HPGLCmd>	ignoreCmd;

		public System.Collections.Generic.List<HPGLCmd>	IgnoreCmd {
			get {
				return ignoreCmd;
			}
		}

	}
}
