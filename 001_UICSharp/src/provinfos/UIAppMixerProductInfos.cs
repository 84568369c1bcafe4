namespace ProductInfos
{
	/// <summary>
	/// Compile-time switch; internal speakers are off for this product.
	/// </summary>
	public static class UIAppMixerProductInfos
	{
		/* internal speaker is optional - this eg reference the feature */
		public const bool g_bEnableInternalSpeakers						=	false;
	}
}
