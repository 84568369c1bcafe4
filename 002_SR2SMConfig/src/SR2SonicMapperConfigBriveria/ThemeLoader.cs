/*
 * Picks a theme from the hardware IDs of installed devices and loads it through AlleVel.LoadTheme.
 * A WMI query lists Win32_PnPEntity devices of one device class. For each device, every
 * ThemesAssociation entry is tested against each of its IDs, and the first match loads that
 * entry's theme. If nothing matches or any step throws, BriveriaROG2Theme is loaded instead.
 */
using SolroRix;
using AlleVel;
using System;
using System.Linq;
using System.Windows;
using System.Management;

namespace PellaRen
{
    class ThemeLoader
    {
        /// <summary>
        /// Pairs a list of hardware ID fragments with the theme to load when a device ID contains
        /// any of them.
        /// </summary>
        public struct HardwareThemeAssociation
        {
            string[] HardwareIds;
            public string ThemeName;

            public HardwareThemeAssociation(string[] hardwareIds, string themeName)
            {
                this.HardwareIds = hardwareIds;
                this.ThemeName = themeName;
            }

            public bool IsAssociated(string hardwareId)
            {
                // Matching is a case-insensitive substring test, so an ID that extends a fragment
                // with more text, in any letter case, still matches it.
                for (int i = 0; i < this.HardwareIds.Count(); i++)
                {
                    if (hardwareId.ToLower().Contains(this.HardwareIds[i].ToLower()))
                        return true;
                }

                return false;
            }
        }

        public static void LoadAssociatedTheme(ResourceDictionary control)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("\\root\\cimv2", "Select * From Win32_PnPEntity WHERE ClassGuid='{4D36E96C-E325-11CE-BFC1-08002BE10318}'"))
                    if (searcher != null)
                    {
                        using (ManagementObjectCollection devices = searcher.Get())
                            foreach (ManagementObject device in devices)
                            {
                                // If a device has no HardwareID value, the array is null and
                                // Count() throws ArgumentNullException, which the catch below
                                // turns into the default theme.
                                string[] HardwareIDs = (string[])device.GetPropertyValue("HardwareID");
                                device.Dispose();
                                // Associations are tried in array order for each device, so the
                                // SUBSYS list comes before the broader VEN_10EC fragment, which
                                // also matches every ID the SUBSYS list does. Devices are taken in
                                // enumeration order, though, so an earlier device matching only
                                // the broad entry wins.
                                for (int i = 0; i < ThemesAssociation.Count(); i++)
                                {
                                    for (int u = 0; u < HardwareIDs.Count(); u++)
                                    {
                                        if (ThemesAssociation[i].IsAssociated(HardwareIDs[u]))
                                        {
                                            // Returning inside the using blocks still disposes the
                                            // collection and the searcher. If this load fails, its
                                            // ThemeNotFoundException reaches the catch, which
                                            // loads the default theme.
                                            AlleVel.AlleVel.LoadTheme(control, ThemesAssociation[i].ThemeName);
                                            return;
                                        }
                                    }
                                }
                            }
                    }

                // No sound device matches a theme: fallback on default theme
                AlleVel.AlleVel.LoadTheme(control, "BriveriaROG2Theme");
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to detect the motherboard ID : \n" + e.Message);
                // If this fallback also fails, its ThemeNotFoundException propagates to the
                // caller.
                AlleVel.AlleVel.LoadTheme(control, "BriveriaROG2Theme");
            }
        }

        public static string tempFolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + SR2Infos.SR2AssemblyInfos.g_sAssemblyProduct + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionMajor + "." + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionMinor + "." + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionPatch;

        public static HardwareThemeAssociation[] ThemesAssociation =
        {
            new HardwareThemeAssociation(new string[]{ "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438653",
                                                       "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438688",
                                                       "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438695",
                                                       "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_104386AE",
                                                       "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_104386F1"}, 
                                                       "Briveria2Theme"),
            
            new HardwareThemeAssociation(new string[]{ "HDAUDIO\\FUNC_01&VEN_10EC"}, 
                                                       "BriveriaROG2Theme"),
        };
    }
}
