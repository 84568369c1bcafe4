/*
 * Starts the WPF configuration application: it prepares a per-user working folder and log, passes
 * the current language to TelneBex.Common.SetLanguage, and exits if another process of the same
 * name is running. Otherwise it initializes sonicMapperNSCOM, stores its NS control instance in
 * NSControlStore and hands it to the profile COM objects, shuts down if a test settings read
 * throws, and then loads a hardware-matched theme. Uninitialize runs when the dispatcher shuts
 * down, and unhandled dispatcher exceptions are only logged.
 */
using System;
using System.Windows;
using System.IO;
using System.Diagnostics;
using SonicMapperProfileCOMDllLib;
using NahimicSettingsControlLib;
using NahimicSettingsWPFControls;

namespace PellaRen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// This holds just the file name until App_Startup prefixes it with tempFolderPath. A
        /// LogToFile call made before that writes "app.log" relative to the current directory.
        /// </summary>
        private static String logFileName = "app.log";

        /// <summary>
        /// With the shown constants this is "&lt;LocalApplicationData&gt;\SR22.1.34", because
        /// product and version are joined with no separator.
        /// </summary>
        public static string tempFolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + SR2Infos.SR2AssemblyInfos.g_sAssemblyProduct + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionMajor + "." + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionMinor + "." + NahimicSettingsInfos.NahimicSettingsAssemblyInfos.g_sAssemblyVersionPatch;

        /// <summary>
        /// Created when the App type is initialized, before App_Startup runs.
        /// </summary>
        public static SonicMapperNahimicSettingsCOM sonicMapperNSCOM = new SonicMapperNahimicSettingsCOMClass();

        private void App_Startup(object sender, StartupEventArgs e)
        {
            logFileName = tempFolderPath + "/" + logFileName;
            //Create working Folder
            if (!Directory.Exists(tempFolderPath))
                Directory.CreateDirectory(tempFolderPath);

            //------- Language ---------

            // get the current language - launched by UILauncher application
            TelneBex.Common.ELanguage language = TelneBex.AppSettings.CurrentLanguage;
            // set resource dictionnary according to language
            TelneBex.Common.SetLanguage(Resources, language);
            /*
             * Check if Config is alredy run
             */
            Process currentProcess = Process.GetCurrentProcess();
            // The count includes this process, so more than one means another copy with the same
            // name is running on this machine.
            if (Process.GetProcessesByName(currentProcess.ProcessName, currentProcess.MachineName).Length > 1)
            {
                App.LogToFile("Another instance of this process is runing.");
                Shutdown();
                // Returning here skips the ShutdownStarted subscription below, so Uninitialize is
                // not called for an instance that never ran Initialize.
                return;
            }

            /*
             * Create COM objects and connect them
             */
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
            sonicMapperNSCOM.Initialize();

            // get NS singleton object
            System.Object obj = null;
            sonicMapperNSCOM.GetNSInstance(out obj);
            // Stored in NSControlStore so other code shares this same instance; the two profile
            // objects below receive it too.
            NSControlStore._nsCtrl = (INSControl)obj;

            // COM object for profile
            SonicMapperEnhancerProfileCOM     sonicMapperEnh = new SonicMapperEnhancerProfileCOMClass();
            sonicMapperEnh.SetNSInstance(NSControlStore._nsCtrl);
            SonicMapperApplicationProfileCOM  sonicMapperAppProf = new SonicMapperApplicationProfileCOMClass();
            sonicMapperAppProf.SetNSInstance(NSControlStore._nsCtrl);
            /*
             * Check if Nahimic 2 is installed
             */
            try
            {
                // this code is only a simple way of checking that Nahimic 2 in installed... we need to use an Nahimic 2's COM object
                bool bKBMode = false;
                // Any exception from opening the store or reading the setting is treated as the
                // settings component being absent.
                INSControl nsControl = NahimicSettingsControl.s_NahimicSettings;
                INSStore nsStore;
                nsControl.OpenStore(out nsStore);

                INSSetting nsSetting;
                nsStore.OpenSetting(ENahimicSetting.kNs_KeyboardMode, out nsSetting);
                nsSetting.GetBoolSetting(out bKBMode);
            }
            catch
            {
                App.LogToFile("NahimicSettings is not installed.");
                Shutdown();
            }

            //----- Theme Loader
            ThemeLoader.LoadAssociatedTheme(Resources);
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            sonicMapperNSCOM.Uninitialize();
        }



        // Logs
        public static void LogToFile(String textToLog)
        {
            // Each call opens the file, appends one timestamped line and closes it, creating the
            // file if it is missing.
            using (StreamWriter w = File.AppendText(logFileName))
            {
                String line = String.Format("{0} : {1}", DateTime.Now, textToLog);
                w.WriteLine(line);
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            App.LogToFile(e.Exception.Message);
            // Marking the exception handled keeps WPF from terminating the application after the
            // message is logged.
            e.Handled = true;
        }
    }

    public static class NSControlStore
    {
        public static INSControl _nsCtrl = null;
    }
}
