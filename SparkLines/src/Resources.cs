/*
 * Gives static access to localized strings, images and icons in the assembly's embedded resources,
 * and picks the UI culture name to use. The static constructor sets up both resource managers and
 * runs InitCulture, which chooses among the cultures that have a folder beside the assembly.
 * SetCulture(string) later changes that choice and applies it to the current thread.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections;

namespace SparkLines
{
	/// <summary>
	/// Static access to the localized strings and pictures of SparkLines, plus selection of the UI
	/// culture from the language folders present beside the assembly.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager _ResourceManager;
		private static ResourceManager _ImageResourceManager;
		private static string _Culture;

		static Resources()
		{
			_ResourceManager = new ResourceManager("SparkLines.SparkLines", Assembly.GetExecutingAssembly());
			_ResourceManager.IgnoreCase = true;
			_ImageResourceManager = new ResourceManager("SparkLines.SparkLines", Assembly.GetExecutingAssembly());
			_ImageResourceManager.IgnoreCase = true;
			InitCulture();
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
				// Strings are keyed by the decimal id. A missing or failing lookup yields a
				// placeholder, so GetString(401) without an entry returns "Res 401" and callers
				// never get null.
				sRetVal = _ResourceManager.GetString(id.ToString());

				if (sRetVal == null)
				{
					sRetVal = "Res " + id.ToString();
				}
			}
			catch
			{
				sRetVal = "Res " + id.ToString();
			}

			return sRetVal;
		}

		internal static Image GetImage(string name)
		{
			Image ri = null;
			try {
				// Failures of the first manager are dropped silently. Only the second attempt and
				// a final miss are written to the debug output, and a miss returns null.
				ri = _ImageResourceManager.GetObject(name) as Image;
			} catch {
			}
			if (ri == null) {
				try {
					ri = _ResourceManager.GetObject(name) as Image;
				} catch (Exception e) {
					Debug.WriteLine(e.ToString());
				}
				if (ri == null) {
					Debug.WriteLine("Resource '" + name + "' not found.");
				}
			}
			return ri;
		}

		public static Icon GetIcon(string name)
		{
			Icon ri = null;
			try {
				ri = _ImageResourceManager.GetObject(name) as Icon;
			} catch (Exception) {
			}
			if (ri == null) {
				try {
					ri = _ResourceManager.GetObject(name) as Icon;
				} catch (Exception e) {
					Debug.WriteLine(e.ToString());
				}
			}
			return ri;
		}

		private static string[] GetInstalledCultures()
		{
			string[] names = {"de","en","es","fr", "zh-CHS"};
			ArrayList installed = new ArrayList();
			for (int i = 0; i < names.Length; ++i) {
				try {
					string dir = Assembly.GetExecutingAssembly().Location;
					// Keeps the folder with its trailing separator, so C:\x\SparkLines.dll gives
					// C:\x\.
					dir = dir.Substring(0, dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					// "en" is always treated as installed; the other cultures count only if a
					// subfolder with their name exists beside the assembly.
					if (names[i] == "en" || Directory.Exists(Path.Combine(dir, names[i])))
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

			if (_Culture == null) {
				// Only the neutral part is used. A specific culture such as de-AT gives its parent
				// de, and the invariant culture leaves the name null, which the check below turns
				// into en.
				CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
				if (ci.IsNeutralCulture) {
					_Culture = ci.Name;
				} else if (ci != CultureInfo.InvariantCulture) {
					_Culture = ci.Parent.Name;
				}
			}

			// If the current culture is not found, the english resources are used.
			if (Array.IndexOf(names, _Culture) == -1) {
				_Culture = "en";
			}
		}

		private static void SetCulture()
		{
			InitCulture();
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(_Culture);
		}

		public static void SetCulture(string culture)
		{
			// The comparison is case-sensitive, and InitCulture still replaces any culture without
			// a folder. So SetCulture("it") without an it folder sets the thread to en.
			if (_Culture != culture) {
				_Culture = culture;
				SetCulture();
			}
		}
	}
}
