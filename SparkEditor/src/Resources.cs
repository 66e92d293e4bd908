/*
 * Static lookup of localized strings, images, icons and cursors from the assembly's
 * "SparkEditor.SparkEditor" resources, plus choice of the UI culture. The static constructor
 * creates two case-insensitive managers over the same base name and then resolves a culture from
 * the installed language folders. String lookups never throw: a missing or failing entry comes
 * back as "Res " plus its key, so dialog labels always get some text. Image and icon lookups try
 * the image manager first and then the other one. AxHost2 makes AxHost's protected picture
 * conversion callable as a public static method.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;

namespace SparkEditor
{
	internal class Resources
	{
		private static ResourceManager _ResourceManager;
		private static ResourceManager _ImageResourceManager;
		/// <summary>
		/// Stays null until InitCulture resolves it. Afterwards it holds a culture name such as
		/// "de".
		/// </summary>
		private static string _Culture;

		static Resources()
		{
			_ResourceManager = new ResourceManager ("SparkEditor.SparkEditor", Assembly.GetExecutingAssembly());
			_ResourceManager.IgnoreCase = true;
			_ImageResourceManager = new ResourceManager ("SparkEditor.SparkEditor", Assembly.GetExecutingAssembly());
			_ImageResourceManager.IgnoreCase = true;
			// Only chooses _Culture. The thread's UI culture is not changed until SetCulture runs.
			InitCulture ();
		}

		public static string Culture
		{
			get {return _Culture;}
		}

		internal static string GetString(int id)
		{
			string sRetVal = null;
			try
			{
				// Numeric ids are looked up by their decimal text, so 230 becomes key "230".
				sRetVal = _ResourceManager.GetString(id.ToString());

				if (sRetVal == null)
				{
					// Example: a missing id 999 returns "Res 999".
					sRetVal = "Res " + id.ToString();
				}
			} 
			catch
			{
				sRetVal = "Res " + id.ToString();
			}

			return sRetVal;
		}

		internal static string GetString(string key)
		{
			string sRetVal = null;
			try
			{
				// Keyed strings, as the range fields' tips and the address labels name them.
				sRetVal = _ResourceManager.GetString(key);

				if (sRetVal == null)
					sRetVal = "Res " + key;
			} 
			catch
			{
				sRetVal = "Res " + key;
			}

			return sRetVal;
		}

		internal static string GetString(int id, params object[] args)
		{
			string format = GetString (id);
			if (format == null)
				return null;
			// Placeholders in the resource are filled from args. A "Res <id>" fallback has none,
			// so args are ignored. A malformed placeholder in the resource throws FormatException
			// to the caller.
			return string.Format (format, args);
		}

		internal static System.Drawing.Image GetImage (string name)
		{
			System.Drawing.Image ri = null;
			try {
				// The as-cast turns a non-image object into null, which also triggers the fallback
				// lookup.
				ri = _ImageResourceManager.GetObject (name) as System.Drawing.Image;
			} catch {
			}
			if (ri == null) {
				try {
					ri = _ResourceManager.GetObject (name) as System.Drawing.Image;
				} catch (Exception e) {
					Debug.WriteLine (e.ToString ());
				}
				if (ri == null) {
					// A missing image is reported only to debug output, and null is returned.
					Debug.WriteLine ("Resource '" + name + "' not found.");
				}
			}
			return ri;
		}

		public static System.Drawing.Icon GetIcon (string name)
		{
			System.Drawing.Icon ri = null;
			try {
				ri = _ImageResourceManager.GetObject (name) as System.Drawing.Icon;
			} catch (Exception) {
			}
			if (ri == null) {
				try {
					ri = _ResourceManager.GetObject (name) as System.Drawing.Icon;
				} catch (Exception e) {
					Debug.WriteLine (e.ToString ());
				}
			}
			return ri;
		}

		internal static System.Windows.Forms.Cursor GetCursor (string name)
		{
			System.Windows.Forms.Cursor ri = null;
			try {
				// The second manager is tried only if this call throws. A null result here is
				// returned as is.
				ri = _ImageResourceManager.GetObject (name) as System.Windows.Forms.Cursor;
			} catch {
				try {
					ri = _ResourceManager.GetObject (name) as System.Windows.Forms.Cursor;
				} catch (Exception e) {
					Tracing.TraceException(e);
					// The default cursor is returned only when both lookups throw.
					ri = System.Windows.Forms.Cursors.Default;
				}
			}
			return ri;
		}

		public static string[] GetInstalledCultures()
		{
			string[] names = {"de","en","es","fr", "zh-CHS"};
			ArrayList installed = new ArrayList();
			for (int i = 0; i < names.Length; ++i) {
				try {
					string dir = System.Reflection.Assembly.GetExecutingAssembly().Location;
					dir = dir.Substring(0, dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					// "en" is always counted as installed. Another name counts only if a subfolder
					// with that name exists next to the assembly, for example <dir>\de.
					if (names[i] == "en" || System.IO.Directory.Exists(Path.Combine(dir, names[i])))
						installed.Add(names[i]);
				} catch {
				}
			}

			names = new string[installed.Count];
			installed.CopyTo(names, 0);

			return names;
		}

		private static void InitCulture()
		{
			string[] names = GetInstalledCultures();

			// Reads the thread culture only when no culture has been set yet, so a value from
			// SetCulture(string) is kept.
			if (_Culture == null) {
				CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
				// A neutral culture such as "de" is used as is. A specific one such as "de-DE" is
				// reduced to its parent "de". The invariant culture leaves _Culture null.
				if (ci.IsNeutralCulture) {
					_Culture = ci.Name;
				} else if (ci != CultureInfo.InvariantCulture) {
					_Culture = ci.Parent.Name;
				}
			}

			// If the current culture is not found, the english resources are used.
			if (Array.IndexOf (names, _Culture) == -1) {
				// Also applies when _Culture is still null, because IndexOf then finds no match.
				_Culture = "en";
			}
		}

		private static void SetCulture()
		{
			InitCulture ();
			// Later resource lookups on this thread use this culture.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo (_Culture);
		}

		public static void SetCulture(string culture)
		{
			// Passing the culture that is already set does nothing. Any other name is checked
			// again against the installed list in InitCulture.
			if (_Culture != culture) {
				_Culture = culture;
				SetCulture ();
			}
		}
	}

	class AxHost2 : System.Windows.Forms.AxHost
	{
		public AxHost2() : base (null)
		{
		}

		public static stdole.IPictureDisp GetIPictureDispFromPicture (System.Drawing.Image image)
		{
			// The base result is cast to stdole.IPictureDisp for COM callers.
			return (stdole.IPictureDisp) System.Windows.Forms.AxHost.GetIPictureDispFromPicture (image);
		}
	}
}
