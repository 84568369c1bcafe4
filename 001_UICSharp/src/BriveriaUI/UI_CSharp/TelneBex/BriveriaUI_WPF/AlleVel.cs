/*
 * Loads a named visual theme by building a pack URI to AlleVel/<themeName>/Theme.xaml inside this
 * assembly and merging that dictionary into a caller's resources. If loading fails for any reason,
 * the error comes back as a ThemeNotFoundException.
 */
using System;
using System.Windows;

namespace AlleVel
{
    public class ThemeNotFoundException : Exception
    {
        public ThemeNotFoundException() : base()
        {
        }
        public ThemeNotFoundException(string message) : base(message)
        {
        }

        public ThemeNotFoundException(string message, Exception inner) : base(message, inner)
        {

        }
    }

    static class AlleVel
    {
        public static bool LoadTheme(ResourceDictionary resources, string themeName)
        {
            try
            {
                string xamlResourceFile = "AlleVel/" + themeName + "/Theme.xaml";
                LoadResources(resources, xamlResourceFile);
                // The method never returns false: it either returns true or throws.
                return true;
            }
            catch
            {
                // Any exception from building the URI or loading the dictionary is replaced here,
                // so callers see only the theme name and not the inner cause.
                throw new ThemeNotFoundException("Theme " + themeName + " not found");
            }
        }

        private static void LoadResources(ResourceDictionary resources, string xamlResourceFile)
        {
            ResourceDictionary localResources = new ResourceDictionary();
            string assemblyName = typeof(AlleVel).Assembly.GetName().Name;
            // For themeName "BriveriaROG2Theme" the component part is
            // "AlleVel/BriveriaROG2Theme/Theme.xaml".
            string uriPath = "pack://application:,,,/" + assemblyName + ";component/" + xamlResourceFile;
            Uri uri = new Uri(uriPath);
            localResources.Source = uri;
            resources.MergedDictionaries.Add(localResources);
        }
    }
}
