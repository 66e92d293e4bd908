/*
 * Looks up localized strings, images, icons, cursors and COM pictures from the embedded resources,
 * and picks the UI culture. The static constructor builds both resource managers and then calls
 * InitCulture, so the culture is resolved before any lookup. Lookups catch errors and fall back to
 * the second manager, placeholder text or null. SetCulture checks a requested culture against
 * GetInstalledCultures and applies it to the thread.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections;

namespace SparkMaker
{
    internal class Resources
    {
        static Resources()
        {
            // Both managers read the same base name, so the fallback lookups search the same set
            // again; IgnoreCase lets names match in any letter case.
            _ResourceManager = new ResourceManager("SparkMaker.SparkMaker", Assembly.GetExecutingAssembly());
            _ResourceManager.IgnoreCase = true;

            _ImageResourceManager = new ResourceManager("SparkMaker.SparkMaker", Assembly.GetExecutingAssembly());
            _ImageResourceManager.IgnoreCase = true;
            InitCulture();
        }

        private static ResourceManager _ResourceManager;
        private static ResourceManager _ImageResourceManager;
        private static string _Culture;

        public static string Culture { get { return _Culture; } }

        /// <summary>
        /// Keys are the id as decimal text; a missing key or a failed lookup yields "Res " plus the
        /// id, e.g. id 42 gives "Res 42", so the result is never null.
        /// </summary>
        internal static string GetString(int id)
        {
            string value = null;
            try
            {
                value = _ResourceManager.GetString(id.ToString());
                if (value == null)
                {
                    value = "Res " + id.ToString();
                }
            }
            catch
            {
                value = "Res " + id.ToString();
            }
            return value;
        }

        /// <summary>
        /// Placeholders such as {0} are filled from args; a malformed format string makes
        /// string.Format throw to the caller.
        /// </summary>
        internal static string GetString(int id, params object[] args)
        {
            string value = GetString(id);
            if (value == null)
                return null;
            else
                return string.Format(value, args);
        }

        internal static Image GetImage(string name)
        {
            Image image = null;
            try
            { image = _ImageResourceManager.GetObject(name) as Image; }
            catch
            { }
            // The general manager is tried when the image manager throws or holds no Image by that
            // name; a final miss only reaches debug output.
            if (image == null)
            {
                try
                { image = _ResourceManager.GetObject(name) as Image; }
                catch (Exception ex)
                { Debug.WriteLine(ex.ToString()); }
                if (image == null)
                {
                    Debug.WriteLine("Resource '" + name + "' not found.");
                }
            }
            return image;
        }

        public static Icon GetIcon(string name)
        {
            Icon icon = null;
            try
            {
                icon = _ImageResourceManager.GetObject(name) as Icon;
            }
            catch (Exception)
            {
            }
            if (icon == null)
            {
                try
                { icon = _ResourceManager.GetObject(name) as Icon; }
                catch (Exception ex)
                { Debug.WriteLine(ex.ToString()); }
            }
            return icon;
        }

        /// <summary>
        /// Only the image manager is read; a missing name gives null, and a non-Bitmap resource
        /// fails the cast, is traced, and also gives null.
        /// </summary>
        public static stdole.IPictureDisp GetIPictureDisp(string name)
        {
            stdole.IPictureDisp picture = null;
            try
            {
                Bitmap bitmap = (Bitmap)_ImageResourceManager.GetObject(name);
                if (bitmap != null)
                    picture = AxHost2.GetIPictureDispFromPicture(bitmap);
            }
            catch (Exception ex)
            {
                Tracing.TraceException(ex);
            }
            return picture;
        }

        internal static Cursor GetCursor(string name)
        {
            Cursor cursor = null;
            // The general manager is tried only when this lookup throws, and the default cursor
            // only when both throw; a plain null result is returned as is.
            try
            {
                cursor = _ImageResourceManager.GetObject(name) as Cursor;
            }
            catch
            {
                try
                { cursor = _ResourceManager.GetObject(name) as Cursor; }
                catch (Exception ex)
                {
                    Tracing.TraceException(ex);
                    cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            return cursor;
        }

        /// <summary>
        /// "en" is always listed; each other candidate is listed only if a subfolder of that name
        /// sits beside this assembly, in candidate order, and an error skips just that candidate.
        /// </summary>
        public static string[] GetInstalledCultures()
        {
            string[] languages = new string[] { "de", "en", "es", "fr", "zh-CHS" };
            ArrayList installed = new ArrayList();
            for (int j = 0; j < languages.Length; j++)
            {
                try
                {
                    string assemblyPath = Assembly.GetExecutingAssembly().Location;
                    assemblyPath = assemblyPath.Substring(0, assemblyPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if ((languages[j] == "en") || (Directory.Exists(Path.Combine(assemblyPath, languages[j]))))
                        installed.Add(languages[j]);
                }
                catch
                {
                }
            }
            languages = new string[installed.Count];
            installed.CopyTo(languages, 0);
            return languages;
        }

        private static void InitCulture()
        {
            string[] installed = GetInstalledCultures();
            // A specific culture is reduced to its parent, e.g. fr-CA becomes fr; the invariant
            // culture leaves _Culture null, which, like any uninstalled name, turns into en below.
            if (_Culture == null)
            {
                CultureInfo cInfo = Thread.CurrentThread.CurrentUICulture;
                if (cInfo.IsNeutralCulture)
                {
                    _Culture = cInfo.Name;
                }
                else if (cInfo != CultureInfo.InvariantCulture)
                {
                    _Culture = cInfo.Parent.Name;
                }
            }
            if (Array.IndexOf<string>(installed, _Culture) == -1)
            {
                _Culture = "en";
            }
        }

        private static void SetCulture()
        {
            InitCulture();
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_Culture);
        }

        /// <summary>
        /// An unchanged culture does nothing; otherwise InitCulture may still swap an uninstalled
        /// value for en before the thread's UI culture is set.
        /// </summary>
        public static void SetCulture(string culture)
        {
            if (_Culture != culture)
            {
                _Culture = culture;
                SetCulture();
            }
        }
    }

    /*
    AxHost.GetIPictureDispFromPicture is protected; deriving from AxHost makes it reachable.
    */
    internal class AxHost2 : AxHost
    {
        public AxHost2() : base((string)null) { }
        /// <summary>
        /// Wraps the protected base method so the Resources class can call it statically.
        /// </summary>
        public static stdole.IPictureDisp GetIPictureDispFromPicture(Image image)
        {
            return (stdole.IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
        }
    }
}
