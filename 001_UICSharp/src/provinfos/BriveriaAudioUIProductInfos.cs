namespace SolroRix
{
	public static class Device // Devices - Known hardware products
	{
		/* RTS9601 device property key, This property Key indicate audio device platform */
		public const string g_sProductDevicePropertyKey											=	"$AVPRODUCT_PRODUCT_DEVICE_REGKEY$";

		/* VAD Filter name prefix */
		public const string g_sVADFilterNamePrefix												=	"SR2";

		/* jack sense translation table api */
		public const EJackSensAPI g_eJackAPI													=	EJackSensAPI.eJackSensWindows;
	}


	/// <summary>
	/// Thresholds in dB. Lower values mean lower impedance, so eLowImpedance sits below
	/// eMediumImpedance.
	/// </summary>
	public enum EImpedanceValues
	{
		/* Nb : based on IVO_Result, if < -10dB then device is for sure a low impedance. */
		eLowImpedance	=	-12,
		eMediumImpedance=	-6,
		eHighImpedance	=	0,
	}



	/// <summary>
	/// Selects which jack-sense translation table is used; Device.g_eJackAPI picks the Windows one.
	/// </summary>
	public enum EJackSensAPI
	{
		eJackSensWindows	=	0,
		eJackSensRealtek	=	1
	}
}
