/*
 * Lists application profiles from a COM profile object, shows a live image copied from a native
 * display client, and saves profile edits after a short quiet period. Window_Loaded sets things up
 * in order: it creates the display client, gives it this window's handle and an opaque black
 * background, starts it, then starts an 80 ms dispatcher timer that copies each rendered frame
 * into a WriteableBitmap. It then fills the application list, subscribes to profile add and modify
 * notifications, and binds the selected ApplicationInfo to the display, hotkeys and advanced tabs.
 * Each PropertyChanged on an application arms a one-shot 500 ms timer that saves it. The timer and
 * its pending application are shared between the UI thread and the timer thread under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using SonicMapperProfileCOMDllLib;
using NahimicSettingsControlLib;
using TelneBex;
using PellaRen.Common;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace PellaRen
{
    public partial class MainWindow : Window, ISonicMapperAppProfileObserver
    {
        /// <summary>
        /// Profile id used for the demo application. UpdateApplications removes the entry with this
        /// id once more than one id is returned.
        /// </summary>
        const string _appProfileTestId = "{be54394a-f70a-4b7e-a19c-de41a8b9f706}";
        /// <summary>
        /// Title from the XAML, kept here so ResetTitle can put it back after the constructor
        /// replaces it.
        /// </summary>
        string _titleBackup;

        /// <summary>
        /// Last non-null selection from the list. Window_Activated sends its path to the display
        /// client again.
        /// </summary>
        public ApplicationInfo currentApplication;

        /// <summary>
        /// Set in Window_Loaded only after the display client and frame timer exist. Uninit checks
        /// it before stopping them.
        /// </summary>
        bool _bWindowsHasBeenLoaded = false;

        /// <summary>
        /// Collection bound to ApplicationListBox. UpdateApplications adds to it and removes the
        /// demo entry from it.
        /// </summary>
        CObservableSortedSet<ApplicationInfo> _appList = new CObservableSortedSet<ApplicationInfo>();
        
        /// <summary>
        /// COM object used to read application ids, add the demo profile and send add/modify
        /// notifications to this window.
        /// </summary>
        SonicMapperProfileCOMDllLib.SonicMapperApplicationProfileCOM _appProfileCOM = new SonicMapperProfileCOMDllLib.SonicMapperApplicationProfileCOMClass();
        
        /// <summary>
        /// Holds at most one About window. It is reset to null when that window unloads or this
        /// window closes.
        /// </summary>
        SonicMapperAboutWindow _wAboutWindow = null;
        
        /// <summary>
        /// Native display client handle from SonicMapperDisplay.Init. It is passed to every display
        /// call here, to the ApplicationInfo objects built for the list and to the hotkeys control.
        /// </summary>
        IntPtr _pGfxClient;
        /// <summary>
        /// Bgra32 bitmap sized to SonicMapperDisplayBorder at load time. Each timer tick writes the
        /// latest frame into it.
        /// </summary>
        WriteableBitmap _smDisplayImage = null;

        /// <summary>
        /// One-shot timer with a pending save for _delayedSaveAppInfo, or null when no save is
        /// pending. Every access here is under lock(this), because System.Threading.Timer callbacks
        /// run on a thread-pool thread.
        /// </summary>
        Timer _delayedSaveTimer;
        ApplicationInfo _delayedSaveAppInfo;

        DispatcherTimer _updateSonicMapperDisplayTimer;

        /// <summary>
        /// Fenetre principale du logiciel
        /// </summary>
        public MainWindow()
        {
            // ProcessRenderMode applies to every window in the process. It is set before
            // InitializeComponent builds this window's visuals.
            System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            
            InitializeComponent();

            this._titleBackup = Title;
            this.Title = "SR2.PellaRen";
        }

        /// <summary>
        /// Evenement lorse du chargement de la fenetre
        /// </summary>
        /// <param name="sender">Objet ayant declenhe l'evenement</param>
        /// <param name="e">Parametres de l'evenement</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = true;
            ShowActivated = true;
            this.Visibility = System.Windows.Visibility.Visible;
            
            // The client handle must exist before the SetTarget, SetBackground and Start calls
            // below.
            _pGfxClient = SonicMapperDisplay.Init(true);

            // Initialise le fond de l'affichage
            HwndSource source = (HwndSource)PresentationSource.FromVisual(SonicMapperDisplayImage);
            
            // Sizes come from the border's laid-out size, so they are only valid once layout has
            // run (Loaded). Fractions are truncated, e.g. 300.7 becomes 300.
            int iWidth = (int)SonicMapperDisplayBorder.ActualWidth;
            int iHeight = (int)SonicMapperDisplayBorder.ActualHeight;

            SonicMapperDisplay.SetTarget(_pGfxClient, source.Handle, IntPtr.Zero, iWidth, iHeight);

            int iBytesPerPixel = 4;
            // Four bytes per pixel (B, G, R, A). For example, a 300x200 area needs 300*200*4 =
            // 240000 bytes.
            int iBufferSize = iWidth * iHeight * iBytesPerPixel; 
            IntPtr pBackgroundImageData = Marshal.AllocHGlobal(iBufferSize);

            byte[] pByteBlackBack = new byte[iBufferSize];
            // Alpha a opaque
            for (int ilBase = 0; ilBase + 3 < iBufferSize; ilBase += iBytesPerPixel)
            {
                // Only the alpha byte of each pixel is set to 255. Blue, green and red keep the
                // array's default 0, which gives opaque black.
                pByteBlackBack[ilBase + 3/*Alpha*/] = 255;
            }
            // SetBackground takes a pointer, so the managed array is copied into the unmanaged
            // buffer first.
            Marshal.Copy(pByteBlackBack, 0, pBackgroundImageData, iBufferSize);

            // Affiche un fond noir:
            SonicMapperDisplay.SetBackground(_pGfxClient, pBackgroundImageData, iWidth, iHeight);

            // The unmanaged buffer is released once SetBackground has returned and is not used
            // again here.
            Marshal.FreeHGlobal(pBackgroundImageData);

            // Demarre l'affichage global:
            SonicMapperDisplay.Start(_pGfxClient);

            // Création de la bitmap
            _smDisplayImage = new WriteableBitmap((int)SonicMapperDisplayBorder.ActualWidth, (int)SonicMapperDisplayBorder.ActualHeight, 
                96, 96, 
                PixelFormats.Bgra32, null);
            // Later timer ticks write into this same bitmap instead of creating a new one.
            SonicMapperDisplayImage.Source = _smDisplayImage;
            SonicMapperDisplayImage.UpdateLayout();
            SonicMapperDisplayImage.InvalidateVisual();

            // Start a timer that updates the image every 80 ms
            _updateSonicMapperDisplayTimer = new DispatcherTimer();
            _updateSonicMapperDisplayTimer.Tick += new EventHandler(updateSonicMapperDisplayTimer_Tick);
            // An 80 ms interval gives about 1000/80 = 12.5 refreshes per second.
            _updateSonicMapperDisplayTimer.Interval = new TimeSpan(0, 0, 0, 0, 80);
            _updateSonicMapperDisplayTimer.Start();

            // The strings returned in unknownApps are shown in the new-apps panel further down,
            // only if the list is non-empty.
            List<string> unknownApps = ApplicationScannner.Scan(_appProfileCOM, _pGfxClient);

            // Ajoute une application de démo:
            this.AddDemoApplication();

            // Set before the list is filled, so any later Uninit also stops the display and the
            // frame timer.
            _bWindowsHasBeenLoaded = true;

            // Fills _appList before it is bound. This method runs again on each profile-added
            // notification.
            UpdateApplications();

            this.ApplicationListBox.ItemsSource = this._appList;
            // Only add and modify notifications are requested. They arrive through AppProfileAdded
            // and AppProfileChanged.
            this._appProfileCOM.StartMonitor(EApplicationProfileNotification.APNE_ADD | EApplicationProfileNotification.APNE_MOD);
            this._appProfileCOM.SubscribeForNotification(this);

            if (unknownApps.Count > 0)
            {
                this.DisplayNewApps(unknownApps);
            }

            this.HotkeysControl.SetGfxClient(_pGfxClient);

            // Selecting the first item raises ApplicationListBox_SelectionChanged, which binds the
            // tabs and sends that app's path to the display client.
            if (this.ApplicationListBox.Items != null && this.ApplicationListBox.Items.Count > 0)
            {
                this.ApplicationListBox.SelectedIndex = 0;
            }

            // Uninit runs on dispatcher shutdown as well as on Unloaded.
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);

            this.VersionTextBlock.Text = "V" + SR2Infos.SR2AssemblyInfos.g_sAssemblyVersion;

            // Previent que le son virtuel surround du profil courant fausse le radar
            INSApplication defaultApplication;
            INSProfile profile;
            INSStore store;
            INSSetting setting;
            bool bVirtualSurroundOn;
            // Walks from the default application to its profile, store and setting to read the
            // speaker virtual surround flag.
            NSControlStore._nsCtrl.OpenDefaultApplication(out defaultApplication);
            defaultApplication.GetProfile(out profile);
            profile.OpenStore(out store);
            store.OpenSetting(ENahimicSetting.kSpkVirtualSurroundOn, out setting);
            setting.GetBoolSetting(out bVirtualSurroundOn);
            // The popup appears only when the flag is on and the user has not turned the warning
            // off with the checkbox handled at the end of this class.
            if (bVirtualSurroundOn && AppSettings.ShowVirtualSurroundWarning)
            {
                this.VirtualSurroundWarningPopup.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Registers the demo profile under _appProfileTestId. Any exception is swallowed, so
        /// loading continues either way.
        /// </summary>
        private void AddDemoApplication()
        {
            try
            {
                this._appProfileCOM.AddDemoApplication("Test", "smdummydemo.exe", "TestInstallDirectory", _appProfileTestId);
            }
            catch 
            {
                // Ne pas afficher d'erreur si ajout de démo impossible (elle existe probablement deja)
            }
        }

        /// <summary>
        /// Shows the strings from the scan. CloseNewAppPopUp_Click hides the panel again.
        /// </summary>
        private void DisplayNewApps(System.Collections.Generic.List<string> appInfoList)
        {
            this.NewAppGrid.Visibility = Visibility.Visible;
            this.NewAppList.ItemsSource = appInfoList;
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Uninit();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Uninit(); 
        }

        /// <summary>
        /// Reached from both Unloaded and dispatcher shutdown. The display and timer are stopped
        /// only after a completed load; unsubscribing and StopMonitor run on every call.
        /// </summary>
        private void Uninit()
        {
            if (_bWindowsHasBeenLoaded)
            {
                // Stope l'affichage global:
                SonicMapperDisplay.Stop(_pGfxClient);
                _updateSonicMapperDisplayTimer.Stop();
            }
            this._appProfileCOM.UnsubscribeForNotification(this);
            this._appProfileCOM.StopMonitor();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closes an open About window together with this window.
            if (this._wAboutWindow != null)
            {
                this._wAboutWindow.Close();
                this._wAboutWindow = null;
            }
        }

        //Manage SonicMapper Display
        void updateSonicMapperDisplayTimer_Tick(object sender, EventArgs e)
        {
            int ibyBuffersize = 0;
            int iWidth = 0;
            int iHeight = 0;

            // Recupere la taille du buffer de l'image
            SonicMapperDisplay.GetCurrentImageBytes(_pGfxClient, ref ibyBuffersize);

            // The first call only reports the buffer size needed. Zero or less means there is no
            // frame, and the tick does nothing.
            if (ibyBuffersize <= 0)
                return;

            // Recupere l'image sur le buffer de la taille requise:
            IntPtr targetPtr = Marshal.AllocHGlobal(ibyBuffersize);

            // Recupere l'image qui vient d'etre rendue:
            SonicMapperDisplay.GetCurrentImage(_pGfxClient, ref iWidth, ref iHeight, targetPtr);

            // Affiche dans la bmp rendue a l'ecran
            _smDisplayImage.WritePixels(new Int32Rect(0, 0, iWidth, iHeight), targetPtr, ibyBuffersize, iWidth * 4/* Bgra32 */, 0, 0);

            Marshal.FreeHGlobal(targetPtr);

            SonicMapperDisplayImage.Source = _smDisplayImage;
        }

        public void ResetTitle()
        {
            Title = _titleBackup;
        }

        /// <summary>
        /// Evenement lorsqu'un bouton About/Information est appuye
        /// </summary>
        /// <param name="sender">Objet ayant declenche l'event</param>
        /// <param name="e">Params de l'event</param>
        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // Reuses an open About window. AboutButton_Unloaded clears the field, so the next
            // click after it closes builds a new one.
            if (this._wAboutWindow == null)
            {
                this._wAboutWindow = new SonicMapperAboutWindow();
                _wAboutWindow.Unloaded += new RoutedEventHandler(AboutButton_Unloaded);
            }

            this._wAboutWindow.WindowState = WindowState.Normal;

            this._wAboutWindow.Show();
            this._wAboutWindow.Activate();
        }

        private void AboutButton_Unloaded(object sender, RoutedEventArgs e)
        {
            this._wAboutWindow = null;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
                
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Evenement lorsqu'on appuie la souris sur la barre de la fenetre
        /// </summary>
        /// <param name="sender">Objet ayant declenche l'evenement</param>
        /// <param name="e">Parametres de l'evenement</param>
        private void WindowBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Met a jour la liste des applications
        /// </summary>
        private void UpdateApplications()
        {
            // Holds lock(this), the same lock the save logic uses. Builds a new ApplicationInfo
            // for every id returned, hooks its PropertyChanged, and adds it to _appList.
            lock (this)
            {
                Array pArray;
                this._appProfileCOM.GetApplicationIDs(out pArray);

                // Copies the COM array into a string array, casting each element to string.
                string[] appIDs = new string[pArray.Length];
                int nCount = appIDs.Count();
                for (int i = 0; i < nCount; ++ i)
                {
                    appIDs[i] = (String)pArray.GetValue(i);
                }

                for (int index = 0; index < nCount; ++index)
                {
                    string id = appIDs[index];

                    // Recupere les informations sur l'application:
                    ApplicationInfo info = new ApplicationInfo(NSControlStore._nsCtrl, id, _pGfxClient);

                    info.PropertyChanged += new PropertyChangedEventHandler(AppInfo_PropertyChanged);

                    this._appList.Add(info);
                }

                // This object, built with the demo id, serves only as the key for Contains and
                // Remove. With ids [demo, A], nCount is 2 and the demo entry is removed; with just
                // [demo] it stays.
                ApplicationInfo appInfocompare = new ApplicationInfo(NSControlStore._nsCtrl, _appProfileTestId);
                if (nCount > 1 && this._appList.Contains(appInfocompare))
                {
                    this._appList.Remove(appInfocompare);
                }
            }
        }

        /// <summary>
        /// Debounces saves: each change restarts a 500 ms timer, where -1 as the period means it
        /// never repeats. If a different app is still waiting, its timer is disposed and that app
        /// is saved at once on this thread.
        /// </summary>
        private void AppInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplicationInfo appInfo = (ApplicationInfo)sender;

            lock (this)
            {
                // Une autre application attend d'etre sauvee: la sauve avant de suivre celle-ci
                if (this._delayedSaveTimer != null && this._delayedSaveAppInfo != appInfo)
                {
                    this._delayedSaveTimer.Dispose();
                    // DelayedSave sets the timer field to null, so the check below then creates a
                    // timer for appInfo. Its nested lock(this) is allowed because Monitor locks
                    // are re-entrant.
                    DelayedSave(this._delayedSaveAppInfo);
                }

                if (this._delayedSaveTimer == null)
                {
                    this._delayedSaveAppInfo = appInfo;
                    this._delayedSaveTimer = new Timer(DelayedSave, appInfo, 500, -1);
                }
                else
                {
                    // Same app changed again, so the pending save moves back 500 ms. For example,
                    // edits at 0, 300 and 600 ms give one save at about 1100 ms.
                    this._delayedSaveTimer.Change(500, -1);
                }
            }
        }

        /// <summary>
        /// Runs as the timer callback or is called directly. It saves the given app and clears the
        /// timer field under the lock, so the next change starts a new timer.
        /// </summary>
        public void DelayedSave(object appInfoObject)
        {
            lock (this)
            {
                ApplicationInfo appInfo = (ApplicationInfo)appInfoObject;
                appInfo.Save();

                this._delayedSaveTimer = null;
            }
        }

        #region ISonicMapperAppProfileObserver Members

        void ISonicMapperAppProfileObserver.AppProfileAdded(string bstrID)
        {
            // Queued to the dispatcher so the bound list is changed on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() => {
                    Console.WriteLine("AppProfileAdded " + bstrID);
                    UpdateApplications();
                }));
            
        }

        void ISonicMapperAppProfileObserver.AppProfileChanged(string bstrID)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    Console.WriteLine("AppProfileChanged " + bstrID);

                    ApplicationInfo currentApp = (ApplicationInfo)ApplicationListBox.SelectedItem;
                    // Reacts only when the changed profile is the selected one. The tabs are bound
                    // to null and then to the same object again, because assigning the same object
                    // twice would not raise a DataContext change.
                    if (currentApp != null && currentApp.Id.Equals(bstrID))
                    {
                        UpdateControls(null);
                        UpdateControls(currentApp);
                    }
                }));
        }

        #endregion

        /// <summary>
        /// Gives the same ApplicationInfo, or null, to the three tabs and their controls.
        /// HotkeysSettingsControl passes it on to its key editors in its DataContextChanged
        /// handler.
        /// </summary>
        private void UpdateControls(ApplicationInfo info)
        {
            this.DisplayTab.DataContext = info;
            this.DisplayControl.DataContext = info;

            this.HotkeysTab.DataContext = info;
            this.HotkeysControl.DataContext = info;

            this.AdvancedTab.DataContext = info;
            this.AdvancedControl.DataContext = info;
        }

        private void ApplicationListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lock (this)
            {
                if (this._delayedSaveTimer != null)
                {
                    // Due time 0 makes a pending save run right away, so the previous app's edits
                    // are saved when the selection moves.
                    _delayedSaveTimer.Change(0, -1);
                }
            }

            ListBox list = (ListBox)sender;
            ApplicationInfo info = (ApplicationInfo)list.SelectedItem;

            // Null when the selection is cleared. currentApplication then keeps the previous app.
            if (info != null)
            {
                this.currentApplication = info;
                this.UpdateControls(this.currentApplication);

                SonicMapperDisplay.ApplicationDetected(this._pGfxClient, info.FullPath);
            }
        }

        private void DisplayControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void DisplayControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Evenement lorsque la fenetre est activee
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Activated(object sender, EventArgs e)
        {
            // Sends the selected app's path again each time the window is activated.
            if (this.currentApplication != null)
            {
                // Remet explicitement l'application courrante (si l'utilisateur relance, ...)
                SonicMapperDisplay.ApplicationDetected(this._pGfxClient, this.currentApplication.FullPath);
            }
        }

        private void CloseNewAppPopUp_Click(object sender, RoutedEventArgs e)
        {
            this.NewAppGrid.Visibility = Visibility.Collapsed;
        }

        private void IgnoreVirtualSurroundWarning_Click(object sender, RoutedEventArgs e)
        {
            this.VirtualSurroundWarningPopup.Visibility = Visibility.Collapsed;
        }

        private void DoNotShowVirtualSurroundWarning_Checked(object sender, RoutedEventArgs e)
        {
            // Written straight to AppSettings. Window_Loaded reads it to decide whether to show
            // the popup.
            AppSettings.ShowVirtualSurroundWarning = false;
        }

        private void DoNotShowVirtualSurroundWarning_Unchecked(object sender, RoutedEventArgs e)
        {
            AppSettings.ShowVirtualSurroundWarning = true;
        }
    }
}
