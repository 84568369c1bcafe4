/*
 * Re-exposes SR2AssemblyInfos product and version strings under the NahimicSettingsInfos name.
 * Because they are const, each using assembly takes the values at compile time, so a change in
 * SR2AssemblyInfos reaches those assemblies only after they are rebuilt.
 */
using System;

//============================================================== class specific part =================
namespace NahimicSettingsInfos
{
    public static class NahimicSettingsAssemblyInfos
    {
        public const String g_sAssemblyProduct = SR2Infos.SR2AssemblyInfos.g_sAssemblyProduct;
        public const String g_sAssemblyVersionMajor = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionMajor;
        public const String g_sAssemblyVersionMinor = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionMinor;
        public const String g_sAssemblyVersionPatch = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersionPatch;
        public const String g_sAssemblyVersion = SR2Infos.SR2AssemblyInfos.g_sAssemblyVersion;
    }
}
//======================================================= end layer class specific part =======================
