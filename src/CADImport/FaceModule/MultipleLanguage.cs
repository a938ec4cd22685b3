using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CADImport.FaceModule
{
	/// <summary>
	/// Shows a form's texts in the language of a *.lng file.
	/// A *.lng file is UTF-8 text: a line "[FormName]" starts the texts of the form of that type
	/// name, and each line "text=translation" under it gives the translation of a text of that
	/// form (split at the first '='). Other lines are ignored.
	/// </summary>
	public class MultipleLanguage
	{
		private readonly string formName;
		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		private readonly Dictionary<Control, string> originals = new Dictionary<Control, string>();
		private string language;

		public MultipleLanguage(Type formType)
		{
			formName = formType.Name;
		}

		/// <summary>
		/// The folder of the *.lng files; a file name given to LoadLNG is taken in it.
		/// </summary>
		public string Path { get; set; }

		/// <summary>
		/// The name of the *.lng file loaded last; null before any.
		/// </summary>
		public string Language
		{
			get { return language; }
		}

		/// <summary>
		/// Reads the translations of this form's texts from the file.
		/// </summary>
		public void LoadLNG(string fileName)
		{
			string section = null;
			texts.Clear();
			foreach (string line in File.ReadAllLines(System.IO.Path.Combine(Path ?? "", fileName)))
			{
				int eq = line.IndexOf('=');
				if (line.StartsWith("[") && line.EndsWith("]"))
					section = line.Substring(1, line.Length - 2);
				else if (eq > 0 && section == formName)
					texts[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			language = fileName;
		}

		/// <summary>
		/// Gives the controls translated before their own texts back. The menu is not translated.
		/// </summary>
		public void RestoreLanguage(Control.ControlCollection controls, object menu)
		{
			foreach (Control control in controls)
			{
				string original;
				if (originals.TryGetValue(control, out original))
					control.Text = original;
				RestoreLanguage(control.Controls, menu);
			}
		}

		/// <summary>
		/// Translates the texts of the controls that the file has, and returns the translation of
		/// text (or text itself when the file lacks it). The menu is not translated.
		/// </summary>
		public string SetLanguage(Control.ControlCollection controls, object menu, string text)
		{
			foreach (Control control in controls)
			{
				string original, translation;
				if (!originals.TryGetValue(control, out original))
					original = control.Text;
				if (texts.TryGetValue(original, out translation))
				{
					originals[control] = original;
					control.Text = translation;
				}
				SetLanguage(control.Controls, menu, text);
			}
			string title;
			return texts.TryGetValue(text, out title) ? title : text;
		}
	}
}
