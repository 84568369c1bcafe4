/*
 * Code-behind for the capture (microphone) panel. On construction it applies the hardware theme
 * and the saved language. On first run only, it also writes a fixed set of capture-effect defaults
 * into the global settings store and then clears the AppSettings flag. The reset button writes the
 * same defaults again, and SetLanguage both reloads the strings and stores the choice for later
 * sessions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace TelneBex
{
    public partial class BriveriaUiCaptureControl : UserControl
    {
        public BriveriaUiCaptureControl()
        {
            InitializeComponent();

            // The theme is merged before the language, so both dictionaries end up in this
            // control's resources.
            Common.LoadAssociatedTheme(this.Resources);

            Common.SetLanguage(this.Resources, AppSettings.CurrentLanguage);

            if (AppSettings.NeedToApplyCaptureDefaultValues)
            {
                try
                {
                    ResetCaptureFx();
                    // The flag is cleared only after the reset succeeds, so a failed reset is
                    // tried again the next time the control is created.
                    AppSettings.NeedToApplyCaptureDefaultValues = false;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message);
                }
            }

            VersionTextBlock.Text = "V" + SolroRix.ProductAssembliesInfos.g_sAssemblyVersion;
        }
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            ResetCaptureFx();
        }

        /// <summary>
        /// Each setting is opened from the global store and then written. Any failure from the
        /// store propagates to the caller, which in the constructor is logged but not from the
        /// button handler.
        /// </summary>
        private void ResetCaptureFx()
        {
            NahimicSettingsControlLib.INSStore theStore;
            NahimicSettingsWPFControls.NahimicSettingsControl.s_NahimicSettings.OpenStore(out theStore);
            NahimicSettingsControlLib.INSSetting theSetting;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kCaptureFxOn, out theSetting);
            theSetting.SetBoolSetting(true);

            NahimicSettingsControlLib.INSSetting theSetting2;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffectCompressorOn, out theSetting2);
            theSetting2.SetBoolSetting(true);

            NahimicSettingsControlLib.INSSetting theSetting8;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffectCompressorThreshold, out theSetting8);
            theSetting8.SetFloatSetting(-40f);

            NahimicSettingsControlLib.INSSetting theSetting3;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffectNoiseGateOn, out theSetting3);
            theSetting3.SetBoolSetting(true);

            NahimicSettingsControlLib.INSSetting theSetting4;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffectNoiseGateThreshold, out theSetting4);
            theSetting4.SetFloatSetting(0.7f);

            NahimicSettingsControlLib.INSSetting theSetting5;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffect_AmbientNoiseReduction, out theSetting5);
            theSetting5.SetBoolSetting(true);

            NahimicSettingsControlLib.INSSetting theSetting6;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kMicEffect_AmbientNoiseReductionIntensity, out theSetting6);
            theSetting6.SetFloatSetting(0.5f);

            NahimicSettingsControlLib.INSSetting theSetting7;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kCaptureFxOn, out theSetting7);
            // Opening kCaptureFxOn again and writing false leaves that switch off after the reset,
            // even though it was set to true first.
            theSetting7.SetBoolSetting(false);
        }

        /// <summary>
        /// The int is cast without a range check. An undefined value such as 5 loads the en-US
        /// strings through the culture fallback, yet the raw value is still saved.
        /// </summary>
        public void SetLanguage(int eLang)
        {
            Common.SetLanguage(this.Resources, (Common.ELanguage)eLang);
            AppSettings.CurrentLanguage = (Common.ELanguage)eLang;
        }
    }
}
