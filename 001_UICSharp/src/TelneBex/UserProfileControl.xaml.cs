/*
 * Lets the user pick, reset, import and export the sound profile assigned to the settings
 * library's default application, using five list box items declared in XAML. On load it opens the
 * default application, fills each item with the library profile whose name matches, selects the
 * profile the application currently uses, and subscribes to ProfileObserverHandler. On unload it
 * unsubscribes. Picking an item pushes that profile to the application, while library
 * notifications re-run SelectCurrentProfile on the UI thread so the selection follows changes made
 * elsewhere.
 */
using SolroRix;
using NahimicSettingsControlLib;
using NahimicSettingsInfos;
using NahimicSettingsWPFControls;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TelneBex
{
    /// <summary>
    /// Interaction logic for UserProfileControl.xaml
    /// </summary>
    public partial class UserProfileControl : UserControl, IProfileObserver
    {
        /// <summary>
        /// Stays Guid.Empty until SelectCurrentProfile or a user selection writes the active
        /// profile's id.
        /// </summary>
        public static readonly DependencyProperty CurrentProfileIdProperty =
            DependencyProperty.Register("CurrentProfileId",typeof(Guid),typeof(UserProfileControl), new PropertyMetadata(Guid.Empty));

        public Guid CurrentProfileId
        {
            get { return (Guid)GetValue(CurrentProfileIdProperty); }
            set { SetValue(CurrentProfileIdProperty,value); }
        }

        /// <summary>
        /// Each read looks up the profile by CurrentProfileId through OpenProfile rather than
        /// caching it.
        /// </summary>
        public INSProfile CurrentProfile
        {
            get
            {
                INSProfile insProfile;
                NahimicSettingsControl.s_NahimicSettings.OpenProfile(CurrentProfileId, out insProfile);
                return insProfile;
            }
        }


        private bool _bProfileLoadingDisabled = false;

        ReverbStateDelegate _reverbStateCallback;


        /// <summary>
        /// Set in UserControl_Loaded, and dereferenced by SelectCurrentProfile and the selection
        /// handler, so both depend on Loaded having run first.
        /// </summary>
        INSApplication _nsApplication = null;

        public UserProfileControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps only the latest callback, so a second call replaces the first.
        /// </summary>
        public void RegisterReverbStateCallback(ReverbStateDelegate ReverbStateCallback)
        {
            _reverbStateCallback = ReverbStateCallback;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out _nsApplication);


            // The items must hold their profiles before SelectCurrentProfile can match ids, and
            // observing starts last, so queued re-selections only run against a filled list.
            InitializeProfileListBoxes();
            SelectCurrentProfile();
            ProfileObserverHandler.Instance.RegisterObserver(this);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ProfileObserverHandler.Instance.UnregisterObserver(this);
        }

        private void InitializeProfileListBoxes()
        {
            int iProfileCount = 0;
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out iProfileCount);
            // Each library profile is matched to an item by its exact name, and names outside the
            // five cases are ignored. If two profiles share a name, the later index wins. An item
            // with no match keeps null Content, which the loops and GetCurrentProfile allow for.
            for (int iProfileIndex = 0; iProfileIndex < iProfileCount; ++iProfileIndex)
            {
                INSProfile insProfile = null;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(iProfileIndex, out insProfile);

                var nsProfile = new NSProfile(insProfile);

                switch (nsProfile.Name)
                {
                    case "Gaming":
                        GamingProfileItem.Content = nsProfile;
                        break;
                    case "Music":
                        MusicProfileItem.Content = nsProfile;
                        break;
                    case "Movie":
                        MovieProfileItem.Content = nsProfile;
                        break;
                    case "Custom":
                        CustomProfileItem.Content = nsProfile;
                        break;
                    case "Communication":
                        CommunicationProfileItem.Content = nsProfile;
                        break;
                    default:
                        break;
                }                
            }
        }

        private void SelectCurrentProfile()
        {
            INSProfile insProfile = null;

            // The application's own profile is the reference here, and the list selection is made
            // to follow it.
            _nsApplication.GetProfile(out insProfile);

            Guid pId = Guid.Empty;
            insProfile.GetId(out pId);
            CurrentProfileId = pId;

            // Setting SelectedItem raises SelectionChanged, whose handler compares the item with
            // the application's profile and calls SetProfile only when they differ. If no item
            // holds a matching id, the previous selection is left as it was.
            foreach (ListBoxItem item in PART_UserProfileListBox.Items)
            {
                var nsProfile = (NSProfile)item.Content;
                if (nsProfile != null)
                {
                    if (nsProfile.ID == pId)
                    {
                        this.PART_UserProfileListBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a profile file name to a fixed number: for example, "Movies.nsx" gives 3, and any
        /// unlisted name such as "Custom.nsx" falls through to 1, the same as "Flat.nsx".
        /// </summary>
        private int GetIdFromName(string profileName)
        {
            switch (profileName)
            {
                case "Gaming.nsx": return 2;
                case "Music.nsx": return 4;
                case "Movies.nsx": return 3;
                case "Flat.nsx": return 1;
                case "Communication.nsx": return 0;
            }
            return 1;
        }

        private NSProfile GetCurrentProfile()
        {
            // Returns null when nothing is selected or when the selected item received no profile
            // at load.
            var selectedProfile = (ListBoxItem)this.PART_UserProfileListBox.SelectedItem;
            if (selectedProfile == null) return null;
            var profile = (NSProfile)selectedProfile.Content;

            return profile;
        }

        private void PART_UserProfileListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == null) return;

            INSProfile insProfile;

            _nsApplication.GetProfile(out insProfile);
            var nsProfileFromLib = new NSProfile(insProfile);
            var nsProfile = GetCurrentProfile();

            if (nsProfile != null)
            {
                // NSProfile.Equals decides whether a change is pushed, so selections made by
                // SelectCurrentProfile that already match the application do not write the same
                // profile back.
                if (!nsProfile.Equals(nsProfileFromLib))
                {
                    _nsApplication.SetProfile(nsProfile.INSProfile);
                    this.CurrentProfileId = nsProfile.ID;
                }
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            var profile = GetCurrentProfile();
            if (profile == null) return;
            // Acts on the selected item's profile; with nothing selected the click does nothing.
            profile.INSProfile.Reset();
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            try
            {
                // The filter has the form "description|pattern", giving the techno name plus "
                // Profile|*.sonicprofile". The catch falls back to the bare pattern.
                var s = ProductAssembliesInfos.g_sAssemblyTechno + " Profile";
                ofd.Filter = s + "|*.sonicprofile";
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                ofd.Filter = "*.sonicprofile";
            }

            ofd.Multiselect = false;

            // ShowDialog returns bool?, so comparing with true treats a cancel and a null result
            // alike.
            if (ofd.ShowDialog() == true)
            {
                var profile = GetCurrentProfile();
                if (profile == null) return;
                INSStore store = null;
                // Exceptions from OpenStore or ImportFromFile are not caught here.
                profile.INSProfile.OpenStore(out store);
                store.ImportFromFile(ofd.FileName);
            }
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            var listItem = this.GetCurrentProfile();
            // Unlike import, the selection is checked before any dialog opens, so exporting with
            // nothing selected shows no dialog.
            if (listItem == null) return;

            // With DefaultExt, a profile named "Music" is offered as "Music.sonicprofile".
            sfd.FileName = listItem.Name;
            sfd.DefaultExt = ".sonicprofile";
            try
            {
                var s = ProductAssembliesInfos.g_sAssemblyTechno + " Profile";
                sfd.Filter = s + "|*.sonicprofile";
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                sfd.Filter = "*.sonicprofile";
            }

            sfd.OverwritePrompt = true;
            sfd.ValidateNames = true;

            if (sfd.ShowDialog() == true)
            {
                try
                {
                    INSStore store = null;
                    listItem.INSProfile.OpenStore(out store);
                    store.ExportToFile(sfd.FileName);
                }
                catch (Exception ex)
                {
                    // Any export failure reaches the user as a message box showing the exception
                    // text.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        public void ProfileChanged(INSProfile profile)
        {
            // The library calls this on its own notification thread. BeginInvoke queues the
            // re-selection on the UI thread, which owns the list box and the dependency property,
            // and returns without waiting.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                SelectCurrentProfile();
            }));
        }

        public void ApplicationProfileChanged(INSApplication application)
        {
            // The passed application is not used; state is re-read from the default application
            // opened at load.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                SelectCurrentProfile();
            }));
        }
    }
}
