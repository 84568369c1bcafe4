/*
 * Mirrors the shared product constants from ProductAssembliesInfos under SR2Infos and derives
 * assembly attribute strings from them. All members are const, so a change to the source values
 * reaches dependent assemblies only when those assemblies are recompiled.
 */
using SolroRix;

namespace SR2Infos
{
	public static class SR2AssemblyInfos
	{
		/* product general information shared with other libs */
		public const string g_sAssemblyProduct												=	ProductAssembliesInfos.g_sAssemblyProduct;
		public const string g_sAssemblyDisplayProductName									=	ProductAssembliesInfos.g_sAssemblyDisplayProductName;
		/// <summary>
		/// The techno name also serves as the trademark string below.
		/// </summary>
		public const string g_sAssemblyTechno												=	ProductAssembliesInfos.g_sAssemblyTechno;
		public const string g_sAssemblyProductType											=	ProductAssembliesInfos.g_sAssemblyProductType;
		public const string g_sAssemblyCompany												=	ProductAssembliesInfos.g_sAssemblyCompany;
		public const string g_sAssemblyWebSite												=	ProductAssembliesInfos.g_sAssemblyWebSite;

		public const string g_sAssemblyVersionMajor											=	ProductAssembliesInfos.g_sAssemblyVersionMajor;
		public const string g_sAssemblyVersionMinor											=	ProductAssembliesInfos.g_sAssemblyVersionMinor;
		public const string g_sAssemblyVersionPatch											=	ProductAssembliesInfos.g_sAssemblyVersionPatch;
		public const string g_sAssemblyVersion												=	ProductAssembliesInfos.g_sAssemblyVersion;
		/// <summary>
		/// Built from the same major.minor.patch parts as g_sAssemblyVersion, so the two strings
		/// are identical.
		/// </summary>
		public const string g_sAssemblyShortVersion											=	ProductAssembliesInfos.g_sAssemblyShortVersion;

		/* assembly specific informations */
		public const string g_sAssemblyTrademark											=	g_sAssemblyTechno;
		public const string g_sAssemblyCopyright											=	"Copyright " + g_sAssemblyCompany + "© 2013";
		/// <summary>
		/// Appends a fixed fourth field to the three-part version, turning major.minor.patch into a
		/// four-part file version.
		/// </summary>
		public const string g_sAssemblyFileVersion											=	g_sAssemblyVersion + ".23720";
	}
}
