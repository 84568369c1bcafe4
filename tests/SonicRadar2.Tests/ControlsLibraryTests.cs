/*
 * Checks three pieces of shared application state: preference values read back from a settings
 * file, a handler that forwards profile and application change notifications to registered
 * observers, and the table that picks a theme from a sound device's hardware ID. Each test drives
 * the real static objects, so its results depend on the order of calls within the test.
 */
using NahimicSettingsControlLib;
using NahimicSettingsWPFControls;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelneBex;
using Xunit;

// The settings service and the preference files are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SonicRadar2.Tests
{
    public class AppSettingsTests
    {
        [Fact]
        public void CaptureDefaultsAreNeededUntilAppliedOnce()
        {
            // Removing the preference file makes the first read find no stored value, so it
            // returns the default of true; File.Delete does not fail when the file is already
            // absent.
            string settingsFile = Common.tempFolderPath + @"\SonicStudioApp.pref";
            File.Delete(settingsFile);
            Assert.True(AppSettings.NeedToApplyCaptureDefaultValues);
            AppSettings.NeedToApplyCaptureDefaultValues = false;
            Assert.False(AppSettings.NeedToApplyCaptureDefaultValues);

            // A value that can't be read gives the default back; a damaged file is written anew.
            File.WriteAllText(settingsFile, "<Settings><NeedToApplyCaptureDefaultValues Value=\"unknown\" /></Settings>");
            Assert.True(AppSettings.NeedToApplyCaptureDefaultValues);
            File.WriteAllText(settingsFile, "<Settings><<");
            Assert.True(AppSettings.NeedToApplyCaptureDefaultValues);
            // Writing after the damaged file shows that the setter replaces the unreadable
            // content, and the new value then reads back.
            AppSettings.NeedToApplyCaptureDefaultValues = false;
            Assert.False(AppSettings.NeedToApplyCaptureDefaultValues);
        }

        [Fact]
        public void LanguageIsKeptAcrossReads()
        {
            AppSettings.CurrentLanguage = Common.ELanguage.kLang_fr;
            Assert.Equal(Common.ELanguage.kLang_fr, AppSettings.CurrentLanguage);
            // A second, different language checks that each write replaces the stored value rather
            // than the first one sticking.
            AppSettings.CurrentLanguage = Common.ELanguage.kLang_ja;
            Assert.Equal(Common.ELanguage.kLang_ja, AppSettings.CurrentLanguage);
        }
    }

    public class ProfileObserverHandlerTests
    {
        class RecordingObserver : IProfileObserver
        {
            /// <summary>
            /// Notifications are stored in arrival order, so the assertions check both which
            /// notifications came and their sequence.
            /// </summary>
            public readonly List<string> Changes = new List<string>();

            public void ProfileChanged(INSProfile profile)
            {
                string name;
                profile.GetName(out name);
                Changes.Add("profile " + name);
            }

            public void ApplicationProfileChanged(INSApplication application)
            {
                Changes.Add("application");
            }
        }

        [Fact]
        public void ObserversFollowTheServiceFromFirstRegisteredToLastUnregistered()
        {
            var handler = new ProfileObserverHandler();
            var first = new RecordingObserver();
            var second = new RecordingObserver();
            INSControl settings = NahimicSettingsControl.s_NahimicSettings;
            INSProfile music;
            settings.GetProfile(1, out music);
            INSApplication defaultApplication;
            settings.OpenDefaultApplication(out defaultApplication);

            // Expected trace: both observers see the first Reset and the SetProfile call; after
            // first is removed, only second sees the next Reset; after second is removed, the last
            // Reset reaches no observer.
            handler.RegisterObserver(first);
            handler.RegisterObserver(second);
            music.Reset();
            defaultApplication.SetProfile(music);
            handler.UnregisterObserver(first);
            music.Reset();
            handler.UnregisterObserver(second);
            music.Reset();

            Assert.Equal(new[] { "profile Music", "application" }, first.Changes);
            Assert.Equal(new[] { "profile Music", "application", "profile Music" }, second.Changes);
        }
    }

    public class ThemeAssociationTests
    {
        /// <summary>
        /// Returns the theme of the first association that accepts the ID, or null through
        /// FirstOrDefault when none does.
        /// </summary>
        static string ThemeOf(string hardwareId)
        {
            return Common.ThemesAssociation.Where(t => t.IsAssociated(hardwareId)).Select(t => t.ThemeName).FirstOrDefault();
        }

        [Fact]
        public void SoundHardwareChoosesItsThemeIgnoringCase()
        {
            Assert.Equal("BriveriaROGTheme", ThemeOf(@"hdaudio\func_01&ven_10ec&dev_0900&subsys_1043857e&rev_1000"));
            Assert.Equal("BriveriaROG2Theme", ThemeOf(@"HDAUDIO\FUNC_01&VEN_10EC&DEV_0887&SUBSYS_10438000&REV_1003"));
            // An ID with no matching entry gives no theme at all.
            Assert.Null(ThemeOf(@"HDAUDIO\FUNC_01&VEN_8086&DEV_2806"));
        }
    }
}
