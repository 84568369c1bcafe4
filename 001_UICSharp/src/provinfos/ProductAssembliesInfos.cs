namespace SolroRix
{
	public static class ProductAssembliesInfos
	{
		/* product general information */
		public const string g_sAssemblyProduct										=	"SR2";
		public const string g_sAssemblyDisplayProductName							=	"Sonic Radar II";
		/// <summary>
		/// Prefixes the file filter label in the profile import and export dialogs.
		/// </summary>
		public const string g_sAssemblyTechno										=	"Sonic Studio";
		public const string g_sAssemblyProductType									=	"APO";
		public const string g_sAssemblyCompany										=	"BravoRo.Inc";
		public const string g_sAssemblyWebSite										=	"www.vendor.example";

		/* Assembly product version */
		public const string g_sAssemblyVersionMajor									=	"2";
		public const string g_sAssemblyVersionMinor									=	"1";
		public const string g_sAssemblyVersionPatch									=	"24";
		/// <summary>
		/// Built from the three parts, e.g. "2" + "." + "1" + "." + "24" gives "2.1.24". The short
		/// version currently has the same form.
		/// </summary>
		public const string g_sAssemblyVersion										=	g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch;
		public const string g_sAssemblyShortVersion									=	g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch;

		/* target IC/OS specific */
		public const string g_sCmediaVersionWin7									=	"";
		public const string g_sCmediaVersionWin8									=	"";
		public const string g_sDSPVersion											=	"";

		/* FW Version if applicable to this product (should be a struct if more than one device is concerned) */
		public const string g_sFWVersion											=	"";

		/* product specific constants */
		public const string g_sNhUILauncherWindowClass								=	"NHUILAUNCHERRTKSMAPO";
		public const string g_sTheme												=	"ROG";

		/* Features are disabled at installTime in UI */
		public const bool	g_bDeviceManagementSupport								=	false;
		public const bool	g_sAdvPannel											=	true;

		/* optional features */
		public const bool	g_bSelectableFormFactor									=	true;
		public const bool	g_bSonicMapperPlugin									=	true;
		public const bool	g_bBeamFormingPlugin									=	false;
		public const bool	g_bDolbyPlugin											=	false;
		public const bool	g_bTexturedSonicMapperSupport							=	false;

		public const bool	g_bShowSonicMapperHotkeysResetButton					=	true;

		public const bool	g_bSupport24as32										=	false;

		public const bool	g_bMuxLineMic											=	false;

		/// <summary>
		/// Bit mask with the low six bits set: 0x3F = 0b111111 = 63, one bit per listed channel.
		/// </summary>
		public const uint	g_uMask51												=	0x3F; // FL + FC + FR + RL + RR + LFE = 6 channels;
	}
}
