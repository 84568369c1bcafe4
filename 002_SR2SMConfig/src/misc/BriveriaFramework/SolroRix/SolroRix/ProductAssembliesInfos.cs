/*
 * Collects product-wide compile-time constants: identity and version strings forwarded from
 * SR2AssemblyInfos, component version strings, a launcher window class name, a theme selector and
 * feature flags. As consts, their values are built into code that reads them, and if checks on the
 * Boolean flags are settled when that code is compiled.
 */
using System;

//============================================================== class specific part ========================
namespace SolroRix
{
    public static class ProductAssembliesInfos
    {
        public const String g_sAssemblyProduct = SR2Infos.SR2AssemblyInfos.g_sAssemblyProduct;
        public const String g_sAssemblyDisplayProductName = SR2Infos.SR2AssemblyInfos.g_sAssemblyDisplayProductName;
        public const String g_sAssemblyTechno = SR2Infos.SR2AssemblyInfos.g_sAssemblyTechno;
        public const String g_sAssemblyProductType = SR2Infos.SR2AssemblyInfos.g_sAssemblyProductType;
        public const String g_sAssemblyCompany = SR2Infos.SR2AssemblyInfos.g_sAssemblyCompany;
        public const String g_sAssemblyWebSite = SR2Infos.SR2AssemblyInfos.g_sAssemblyWebSite;
        /// <summary>
        /// Forwarding these to SR2AssemblyInfos keeps this class, NahimicSettingsAssemblyInfos and
        /// SR2AssemblyInfos in agreement within one build.
        /// </summary>
        public const String g_sAssemblyVersionMajor = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionMajor;
        public const String g_sAssemblyVersionMinor = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionMinor;
        public const String g_sAssemblyVersionPatch = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionPatch;
        public const String g_sAssemblyVersion = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersion;
        /// <summary>
        /// Built from the same three parts as g_sAssemblyVersion, so both resolve to "2.1.34".
        /// </summary>
        public const String g_sAssemblyShortVersion = SR2Infos.SR2AssemblyInfos.g_sAssemblyShortVersion;

        //Audio driver version
        public const String g_sCmediaVersionWin7 = "";
        public const String g_sCmediaVersionWin8 = "";

        //DSP version constants
        public const String g_sDSPVersion = "";

        //FW version constants
        public const String g_sFWVersion = "";

        //Nahimic Launcher Window Class
        public const String g_sNhUILauncherWindowClass = "NHUILAUNCHERRTKSMAPO";

        // Themes Infos
        public const String g_sTheme = "ROG"; //"Briveria" or "ROG"

        //Settings application infos
        public const Boolean g_bDeviceManagementSupport = false;

        // UI Settings infos
        public const Boolean g_sAdvPannel = true;

        //project flags
        public const Boolean g_bSelectableFormFactor = true;
        /// <summary>
        /// Each flag is a const Boolean, so turning a feature on or off means rebuilding every
        /// assembly that tests it; no run-time setting can change it.
        /// </summary>
        public const Boolean g_bSonicMapperPlugin = true;
        public const Boolean g_bBeamFormingPlugin = false;
        public const Boolean g_bDolbyPlugin = false;
        public const Boolean g_bTexturedSonicMapperSupport = false;
        public const Boolean g_bShowSonicMapperHotkeysResetButton = true;
        public const Boolean g_bSupport24as32 = false;
        public const Boolean g_bMuxLineMic = false;
        public const UInt32 g_uMask51 = 0x3F;
    };
}
//======================================================= end of class specific part =========================
