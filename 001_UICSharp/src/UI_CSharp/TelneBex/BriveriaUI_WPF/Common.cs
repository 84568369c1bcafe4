/*
 * Shared helpers for the two user controls: choosing and loading a theme from the PnP hardware IDs
 * read through WMI, loading a localized XAML dictionary for a chosen language, and creating the
 * per-user folder that AppSettings and Logger write into. Themes and languages are both applied by
 * merging a new ResourceDictionary into the control's resources. The entries in ThemesAssociation
 * are matched in array order against each device returned by the query, and the first match
 * decides the theme. If nothing matches, or detection fails, a fixed theme name is loaded instead.
 */
using System;
using System.Windows;
using System.IO;
using System.Linq;
using System.Management;
namespace TelneBex {
    public class Common
    {
        public enum ELanguage
        {
            /// <summary>
            /// The numeric values are read only through GetLanguageStringComponent, which maps each
            /// of them to a culture folder name.
            /// </summary>
            kLang_en = 1000,
            kLang_fr = 1100,
            kLang_de = 1200,
            kLang_zhS = 1300,
            kLang_zhT = 1400,
            kLang_it = 1500,
            kLang_ja = 1600,
            kLang_ko = 1700,
            kLang_ru = 1800,
            kLang_da = 1900,
            kLang_nl = 2000,
            kLang_hu = 2100,
            kLang_pl = 2200,
            kLang_pt = 2300,
            kLang_ro = 2400,
            kLang_sl = 2500,
            kLang_es = 2600,
            kLang_sv = 2700,
            kLang_tr = 2800,
            kLang_uk = 2900,
            kLang_Num = 20
        };

        //Variable to store path for Temp folder
        public static string  tempFolderPath = System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + SolroRix.ProductAssembliesInfos.g_sAssemblyProduct + SolroRix.ProductAssembliesInfos.g_sAssemblyVersion).FullName;


        //Struct to associate theme to can pciSubsys
        public struct HardwareThemeAssociation
        {
            string[] HardwareIds;
            public string ThemeName;
            /// <summary>
            /// Matching is a case-insensitive substring test, so an ID prefix such as
            /// "HDAUDIO\\FUNC_01&amp;VEN_10EC" matches every full ID that contains it.
            /// </summary>
            public HardwareThemeAssociation(string[] hardwareIds, string themeName)
            {
                this.HardwareIds = hardwareIds;
                this.ThemeName = themeName;
            }

            /// <summary>
            /// For example,
            /// "hdaudio\\func_01&amp;ven_10ec&amp;dev_0900&amp;subsys_1043857e&amp;rev_1000"
            /// contains the first entry of the first association once both sides are lowercased, so
            /// the method returns true.
            /// </summary>
            public bool IsAssociated(string hardwareId)
            {
                for (int i = 0; i < HardwareIds.Count(); i++)
                {
                    if (hardwareId.ToLower().Contains(HardwareIds[i].ToLower()))
                        return true;
                }
                return false;
            }
        }

        //Static array of theme to can pciSubsys
        public static HardwareThemeAssociation[] ThemesAssociation = { new HardwareThemeAssociation(new string[]{"HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_1043857E",
                                                                                                                "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_1043857F",
                                                                                                                "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_1043859D",
                                                                                                                "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438581"},
                                        "BriveriaROGTheme"),
                                       new HardwareThemeAssociation(new string[]{"HDAUDIO\\FUNC_01&VEN_10EC"}
                                        ,"BriveriaROG2Theme")};

        /// <summary>
        /// Loops run over devices, then associations, then each device's ID strings, so the first
        /// device with any matching ID wins, even if a later device would match an earlier
        /// association. If the ID property is null, the resulting exception is caught and the
        /// default theme is loaded. If loading the default theme also throws inside the catch, that
        /// exception propagates to the constructor.
        /// </summary>
        public static void LoadAssociatedTheme(ResourceDictionary control)
        {
            // récupération de la carte son de la carte mère
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"\root\cimv2", "Select * From Win32_PnPEntity WHERE ClassGuid='{4D36E96C-E325-11CE-BFC1-08002BE10318}'"))
                    if (searcher != null)
                        using (ManagementObjectCollection queryObjs = searcher.Get())
                            foreach (ManagementObject queryObj in queryObjs)
                            {
                                // récupération de l'id
                                string[] hardwareId = (string[])queryObj.GetPropertyValue("HardwareID");
                                // The ID array has already been read, so the WMI object can be
                                // disposed before matching.
                                queryObj.Dispose();
                                for (int i = 0; i < ThemesAssociation.Count(); i++)
                                {
                                    for (int j = 0; j < hardwareId.Count(); j++)
                                    {
                                        if (ThemesAssociation[i].IsAssociated(hardwareId[j]))
                                        {
                                            AlleVel.AlleVel.LoadTheme(control, ThemesAssociation[i].ThemeName);
                                            // Returns straight away so that only one theme
                                            // dictionary is merged per call.
                                            return;
                                        }
                                    }
                                }
                            }

                // No sound device matches a theme: fallback on default theme
                AlleVel.AlleVel.LoadTheme(control, "BriveriaROG2Theme");
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to detect the motherboard ID : \n" + ex.Message);
                // Fallback on default theme
                AlleVel.AlleVel.LoadTheme(control, "BriveriaROG2Theme");
            }
        }

        /// <summary>
        /// Merging appends a new dictionary. In WPF, dictionaries merged later take precedence for
        /// duplicate keys, so switching language at runtime shows the newest language while the
        /// older dictionaries stay loaded.
        /// </summary>
        public static void SetLanguage(ResourceDictionary resources, ELanguage eLang)
        {
            string assemblyName = typeof(Common).Assembly.GetName().Name;
            string xamlResourceFile = GetLocXAML(eLang);

            LoadResources(resources, assemblyName, xamlResourceFile);
        }

        /// <summary>
        /// For example, kLang_fr gives "Localization\fr-FR\Localization.fr-FR.xaml".
        /// </summary>
        static string GetLocXAML(ELanguage eLang)
        {
            string languageComponent = GetLanguageStringComponent(eLang);
            return @"Localization\" + languageComponent + @"\Localization." + languageComponent + @".xaml";
        }

        /// <summary>
        /// Unlike the theme loader, this logs a failure to load and carries on without throwing, so
        /// a missing localization file leaves the previously merged strings in effect.
        /// </summary>
        public static void LoadResources(ResourceDictionary destResources, string assemblyName, string xamlResourceFile)
        {
            ResourceDictionary localResources = new ResourceDictionary();

            string uriPath = "pack://application:,,,/" + assemblyName + ";component/" + xamlResourceFile;
            Uri uri = new Uri(uriPath);
            try
            {
                localResources.Source = uri;
                destResources.MergedDictionaries.Add(localResources);
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to load the resources " + uriPath + " : \n" + ex.Message);
            }
        }

        static string GetLanguageStringComponent(ELanguage eLang)
        {
            // Any value without a case, including kLang_en and integers cast from outside the
            // enum's range, falls back to "en-US".
            string result = "en-US";

            switch (eLang)
            {
                case ELanguage.kLang_fr:
                    result = "fr-FR"; break;
                case ELanguage.kLang_de:
                    result = "de-DE"; break;
                case ELanguage.kLang_zhS:
                    result = "zh-CN"; break;
                case ELanguage.kLang_zhT:
                    result = "zh-TW"; break;
                case ELanguage.kLang_it:
                    result = "it-IT"; break;
                case ELanguage.kLang_ja:
                    result = "ja-JP"; break;
                case ELanguage.kLang_ko:
                    result = "ko-KR"; break;
                case ELanguage.kLang_ru:
                    result = "ru-RU"; break;
                case ELanguage.kLang_da:
                    result = "da-DK"; break;
                case ELanguage.kLang_nl:
                    result = "nl-NL"; break;
                case ELanguage.kLang_hu:
                    result = "hu-HU"; break;
                case ELanguage.kLang_pl:
                    result = "pl-PL"; break;
                case ELanguage.kLang_pt:
                    result = "pt-PT"; break;
                case ELanguage.kLang_ro:
                    result = "ro-RO"; break;
                case ELanguage.kLang_sl:
                    result = "sl-SI"; break;
                case ELanguage.kLang_es:
                    result = "es-ES"; break;
                case ELanguage.kLang_sv:
                    result = "sv-SE"; break;
                case ELanguage.kLang_tr:
                    result = "tr-TR"; break;
                case ELanguage.kLang_uk:
                    result = "uk-UA"; break;
            }

            return result;
        }
    }
}
