/*
 * Holds the shared product name and version strings that ProductAssembliesInfos and
 * NahimicSettingsAssemblyInfos forward. The version strings are const concatenations of the major,
 * minor and patch parts, so changing one part updates every value derived from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SR2Infos
    {
        public static class SR2AssemblyInfos
        {
            public const String g_sAssemblyProduct = "SR2";
            public const String g_sAssemblyDisplayProductName = "Sonic Radar II";
            public const String g_sAssemblyTechno = "Sonic Studio";
            public const String g_sAssemblyProductType = "APO";
            public const String g_sAssemblyCompany = "ObroDorcomputer.Inc";

            public const String g_sAssemblyWebSite = "rog.briveria.com";

            public const String g_sAssemblyVersionMajor = "2";
            public const String g_sAssemblyVersionMinor = "1";
            public const String g_sAssemblyVersionPatch = "34";
            /// <summary>
            /// With "2", "1" and "34" this yields "2.1.34"; g_sAssemblyShortVersion below is built
            /// the same way.
            /// </summary>
            public const String g_sAssemblyVersion = (g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch);
            public const String g_sAssemblyShortVersion = (g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch);
            public const String g_sAssemblyTrademark = "Sonic Studio";
            public const String g_sAssemblyCopyright = "Copyright " + g_sAssemblyCompany + "© 2013";
            /// <summary>
            /// Appends ".34532" to the short version, giving "2.1.34.34532".
            /// </summary>
            public const String g_sAssemblyFileVersion = g_sAssemblyShortVersion + ".34532";
        };
    }
