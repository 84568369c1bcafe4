/*
 * Re-exposes the product name and version constants from ProductAssembliesInfos under
 * NahimicSettingsInfos. Being const, they are copied into referencing assemblies when those
 * assemblies compile.
 */
using SolroRix;

namespace NahimicSettingsInfos
{
    public static class NahimicSettingsAssemblyInfos
    {
        /* product general information shared with other libs */
        public const string g_sAssemblyProduct = ProductAssembliesInfos.g_sAssemblyProduct;
        public const string g_sAssemblyVersionMajor = ProductAssembliesInfos.g_sAssemblyVersionMajor;
        public const string g_sAssemblyVersionMinor = ProductAssembliesInfos.g_sAssemblyVersionMinor;
        public const string g_sAssemblyVersionPatch = ProductAssembliesInfos.g_sAssemblyVersionPatch;
        public const string g_sAssemblyVersion = ProductAssembliesInfos.g_sAssemblyVersion;
    }
}
