/*
 * Code-behind for the playback panel. It applies the theme and saved language, and it runs a
 * toggleable test sound from a fixed file under Program Files using an audio player. The playback
 * state is kept in a flag that the player's stop event also resets. Other handlers swap between
 * the main grid and the custom EQ grid, and they write the virtual-surround switch into the
 * currently selected user profile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.IO;
using NahimicSettingsWPFControls;
namespace TelneBex
{
    public partial class BriveriaUiRenderControl : UserControl
    {

        NahimicAudioPlayer _audioPlayer;

        string _audioFilePath;
        /// <summary>
        /// Tracks whether the test sound is playing. The click handler sets it, and it is cleared
        /// by the click handler, by a failed start, or by the player's AudioStopped event.
        /// </summary>
        bool _bIsAudioTestPlaying;

        /// <summary>
        /// Raised by the player when playback ends, so the toggle button returns to unchecked
        /// without a user click.
        /// </summary>
        private void AudioPlayer_AudioStopped(object sender, EventArgs e)
        {
            _bIsAudioTestPlaying = false;
            TestButton.IsChecked = false;
        }

        public BriveriaUiRenderControl()
        {
            InitializeComponent();

            Common.LoadAssociatedTheme(this.Resources);

            Common.SetLanguage(this.Resources, AppSettings.CurrentLanguage);

            // If anything in this block throws, the error is only logged, and _audioPlayer may
            // stay null. Unloaded checks for that, but the click handler does not.
            try
            {

                _audioPlayer = new NahimicAudioPlayer();
                _audioPlayer.AudioStopped += new EventHandler(AudioPlayer_AudioStopped);
                _bIsAudioTestPlaying = false;
                _audioFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                _audioFilePath += @"\ASUSTeKcomputer.Inc";
                _audioFilePath += @"\SR2";
                _audioFilePath += @"\UserInterface\Resources\Sounds\sonicstudiodemo.wav";
                // Without the sound file the test button is disabled, so the click handler cannot
                // try to load a missing path.
                if (!System.IO.File.Exists(_audioFilePath))
                {
                    TestButton.IsEnabled = false;
                }
            }
            catch(Exception ex)
            {
                Logger.Log(ex.Message);
            }

            VersionTextBlock.Text = "V" + SolroRix.ProductAssembliesInfos.g_sAssemblyVersion;
        }

        /// <summary>
        /// Acts as a toggle: a click while playing stops playback, otherwise it loads and plays the
        /// file. If loading or playing fails, the flag and the check mark are reset, so the button
        /// does not stay checked.
        /// </summary>
        private void AudioTestButton_Click(object sender, RoutedEventArgs e)
        {
            if (_bIsAudioTestPlaying)
            {
                _audioPlayer.Stop();
                _bIsAudioTestPlaying = false;
                return;
            }
            
            try
            {
                _audioPlayer.Load(_audioFilePath);
                _audioPlayer.Play();
                _bIsAudioTestPlaying = true;
                TestButton.IsChecked = true;
            }
            catch
            {
                
                _bIsAudioTestPlaying = false;
                TestButton.IsChecked = false;
            }
        }

        /// <summary>
        /// The two grids are shown one at a time, and EQValidation_Click reverses this swap.
        /// </summary>
        private void OpenCustomEQButton_Click(object sender, RoutedEventArgs e)
        {
            MainGrid.Visibility = Visibility.Hidden;
            CustomEQGrid.Visibility = Visibility.Visible;
        }

        private void EQValidation_Click(object sender, RoutedEventArgs e)
        {
            MainGrid.Visibility = Visibility.Visible;
            CustomEQGrid.Visibility = Visibility.Hidden;
        }

        private void VirtualSurroundOnOff_Checked(object sender, EventArgs e)
        {
            SetSpkVirtualSurroundState(true);
        }

        private void VirtualSurroundOnOff_Unchecked(object sender, EventArgs e)
        {
            SetSpkVirtualSurroundState(false);
        }

        /// <summary>
        /// Writes to the store of the profile currently selected in UserProfileControl, unlike the
        /// capture reset, which uses the global settings store.
        /// </summary>
        void SetSpkVirtualSurroundState(bool bState)
        {
            NahimicSettingsControlLib.INSProfile theProfile = UserProfileControl.CurrentProfile;
            NahimicSettingsControlLib.INSStore theStore;
            theProfile.OpenStore(out theStore);
            NahimicSettingsControlLib.INSSetting theSetting;
            theStore.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.kSpkVirtualSurroundOn, out theSetting);
            theSetting.SetBoolSetting(bState);
        }

        /// <summary>
        /// Stops any test playback when the control leaves the visual tree.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_audioPlayer != null)
                _audioPlayer.Stop();
        }

        /// <summary>
        /// Same as the capture control: reloads the strings now and stores the language for the
        /// next time a control is created.
        /// </summary>
        public void SetLanguage(int eLang)
        {
            Common.SetLanguage(this.Resources, (Common.ELanguage)eLang);
            AppSettings.CurrentLanguage = (Common.ELanguage)eLang;
        }
    }
}
