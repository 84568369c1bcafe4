using System;

//============================================================== class specific part ========================
namespace ProductInfos
{
    public static class UIAppMixerProductInfos
    {
        /// <summary>
        /// Const, so callers embed false when compiled and need a rebuild after a change.
        /// </summary>
        public const Boolean g_bEnableInternalSpeakers = false;
    }
}
//======================================================= end of class specific part =========================
