// Stand-in for the SonicMapper profile COM server (SonicMapperProfileCOMDllLib): its applications live in the
// Nahimic settings service stand-in (NSService.cs), one shared instance, and its monitor hands on that service's
// application notifications to the subscribed observers.
using NahimicSettingsControlLib;
using NahimicSettingsWPFControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SonicMapperProfileCOMDllLib
{
    [Flags]
    public enum EApplicationProfileNotification
    {
        APNE_ADD = 1,
        APNE_MOD = 2
    }

    public interface ISonicMapperAppProfileObserver
    {
        void AppProfileAdded(string bstrID);
        void AppProfileChanged(string bstrID);
    }

    public interface SonicMapperNahimicSettingsCOM
    {
        void Initialize();
        void Uninitialize();
        void GetNSInstance(out object ppNSInstance);
    }

    public class SonicMapperNahimicSettingsCOMClass : SonicMapperNahimicSettingsCOM
    {
        // the service runs in this process: nothing to connect to or to release
        public void Initialize() { }
        public void Uninitialize() { }

        public void GetNSInstance(out object ppNSInstance)
        {
            ppNSInstance = NahimicSettingsControl.s_NahimicSettings;
        }
    }

    public interface SonicMapperEnhancerProfileCOM
    {
        void SetNSInstance(object pNSInstance);
    }

    public class SonicMapperEnhancerProfileCOMClass : SonicMapperEnhancerProfileCOM
    {
        INSControl _nsControl = NahimicSettingsControl.s_NahimicSettings;

        public void SetNSInstance(object pNSInstance)
        {
            _nsControl = (INSControl)pNSInstance;
        }
    }

    public interface SonicMapperApplicationProfileCOM
    {
        void SetNSInstance(object pNSInstance);
        void AddDemoApplication(string bstrName, string bstrExecutable, string bstrInstallDirectory, string bstrID);
        void GetApplicationIDs(out Array pIDs);
        void StartMonitor(EApplicationProfileNotification eNotifications);
        void StopMonitor();
        void SubscribeForNotification(ISonicMapperAppProfileObserver pObserver);
        void UnsubscribeForNotification(ISonicMapperAppProfileObserver pObserver);
    }

    public class SonicMapperApplicationProfileCOMClass : SonicMapperApplicationProfileCOM, INSNotificationClient
    {
        NSService _service = NSService.Instance;
        EApplicationProfileNotification _eNotifications;
        readonly List<ISonicMapperAppProfileObserver> _observers = new List<ISonicMapperAppProfileObserver>();

        public void SetNSInstance(object pNSInstance)
        {
            _service = (NSService)pNSInstance;
        }

        public void AddDemoApplication(string bstrName, string bstrExecutable, string bstrInstallDirectory, string bstrID)
        {
            _service.AddApplication(bstrID, bstrName, Path.Combine(bstrInstallDirectory, bstrExecutable));
        }

        public void GetApplicationIDs(out Array pIDs)
        {
            lock (_service)
            {
                pIDs = _service.Applications.Skip(1).Select(a => a.Id).ToArray();
            }
        }

        public void StartMonitor(EApplicationProfileNotification eNotifications)
        {
            _eNotifications = eNotifications;
            INSNotificationClient client = this;
            _service.RegisterNotificationClient(ref client);
        }

        public void StopMonitor()
        {
            INSNotificationClient client = this;
            _service.UnregisterNotificationClient(ref client);
        }

        public void SubscribeForNotification(ISonicMapperAppProfileObserver pObserver)
        {
            lock (_observers)
            {
                _observers.Add(pObserver);
            }
        }

        public void UnsubscribeForNotification(ISonicMapperAppProfileObserver pObserver)
        {
            lock (_observers)
            {
                _observers.Remove(pObserver);
            }
        }

        void Forward(EApplicationProfileNotification eNotification, INSApplication pApplication)
        {
            if ((_eNotifications & eNotification) == 0)
                return;
            string id;
            pApplication.GetId(out id);
            ISonicMapperAppProfileObserver[] observers;
            lock (_observers)
            {
                observers = _observers.ToArray();
            }
            foreach (var observer in observers)
            {
                if (eNotification == EApplicationProfileNotification.APNE_ADD)
                    observer.AppProfileAdded(id);
                else
                    observer.AppProfileChanged(id);
            }
        }

        public void ApplicationAdded(INSApplication pApplication) { Forward(EApplicationProfileNotification.APNE_ADD, pApplication); }
        public void ApplicationChanged(INSApplication pApplication) { Forward(EApplicationProfileNotification.APNE_MOD, pApplication); }
        public void ApplicationSettingChanged(INSApplication pApplication, ENahimicSetting eSetting) { Forward(EApplicationProfileNotification.APNE_MOD, pApplication); }
        public void ApplicationRemoved(INSApplication pApplication) { }
        public void ApplicationStreamListChanged(INSApplication pApplication) { }
        public void GlobalSettingChanged(ENahimicSetting eSetting) { }
        public void GlobalStreamListChanged() { }
        public void ProfileAdded(INSProfile pProfile) { }
        public void ProfileChanged(INSProfile pProfile) { }
        public void ProfileRemoved(INSProfile pProfile) { }
        public void ProfileSettingChanged(INSProfile pProfile, ENahimicSetting eSetting) { }
    }
}
