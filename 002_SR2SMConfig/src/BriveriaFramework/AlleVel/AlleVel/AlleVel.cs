/*
 * Loads a named WPF theme by merging a XAML resource dictionary compiled into the assembly that
 * holds the AlleVel class. LoadTheme builds the theme's relative path, LoadResources turns it into
 * a pack URI and merges it, and any failure becomes a ThemeNotFoundException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security.Policy;

namespace AlleVel
{
    public class ThemeNotFoundException : Exception
    {
        public ThemeNotFoundException() : base() { }
        public ThemeNotFoundException(string message) : base(message) { }
        public ThemeNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
    internal static class AlleVel
    {
        /// <summary>
        /// Returns true on success and never returns false. Any exception is replaced by a
        /// ThemeNotFoundException that does not carry the original as its inner exception. For
        /// themeName "X" the file is "AlleVel/X/Theme.xaml".
        /// </summary>
        public static bool LoadTheme(ResourceDictionary resources, string themeName)
        {
            try
            {
                LoadResources(resources, "AlleVel/" + themeName + "/Theme.xaml");
                return true;
            }
            catch
            {
                throw new ThemeNotFoundException("Theme " + themeName + " not found");
            }

        }

        private static void LoadResources(ResourceDictionary resources, string xamlResourceFile)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();

            string assemblyName = typeof(AlleVel).Assembly.GetName().Name;
            string url = "pack://application:,,,/" + assemblyName + ";component/" + xamlResourceFile;

            Uri uri = new Uri(url);

            // Setting Source loads the XAML at once, so a missing theme throws here, before
            // anything is merged.
            resourceDictionary.Source = uri;
            resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
