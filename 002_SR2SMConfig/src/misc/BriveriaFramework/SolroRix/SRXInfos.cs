using System;
using System.Collections.Generic;

namespace SolroRix
{
    // List of supported JackSens API
    public enum EJackSensAPI
    {
        eJackSensWindows = 0,
        eJackSensRealtek = 1
    }

    // Impedance level in front panel depends of motherboard specification
    public enum EImpedanceValues
    {
        /// <summary>
        /// Each value is the negated gain in dB, per the comments: -12 stands for +12 dB.
        /// </summary>
        eLowImpedance = -12, // +12 dB
        eMediumImpedance = -6, // +6 dB
        eHighImpedance = 0 // cause attenuation of 0db if sockets are unused
    }

    public static class Device
    {
        public const String g_sVADFilterNamePrefix = "SR2";
        public const String g_sProductDevicePropertyKey = "$AVPRODUCT_PRODUCT_DEVICE_REGKEY$";

        /// <summary>
        /// Fixed at compile time to eJackSensWindows (0).
        /// </summary>
        public const EJackSensAPI g_eJackAPI = EJackSensAPI.eJackSensWindows;
    }
}
