/*
 * Relays change notifications from the shared NahimicSettingsControl.s_NahimicSettings object to
 * any number of IProfileObserver instances through one process-wide Instance. The handler
 * subscribes to the library only when the observer list goes from empty to non-empty, and
 * unsubscribes when it becomes empty again. ProfileChanged and ApplicationChanged are forwarded to
 * every observer while the list lock is held. The other notification methods ignore their events.
 */
using NahimicSettingsControlLib;
using NahimicSettingsInfos;
using System.Collections.Generic;

namespace TelneBex
{
    internal class ProfileObserverHandler : INSNotificationClient
    {
        public static ProfileObserverHandler Instance = new ProfileObserverHandler();

        /// <summary>
        /// Every read and write happens inside lock (_observers). Duplicates are allowed: an
        /// observer registered twice is notified twice, and each Remove takes out one copy.
        /// </summary>
        private List<IProfileObserver> _observers = new List<IProfileObserver>();

        public void RegisterObserver(IProfileObserver observer)
        {
            lock (_observers)
            {
                // Subscribing only on the empty-to-non-empty transition gives the library one
                // registration however many observers join. The ref parameter needs a variable of
                // the interface type, hence the local.
                if (_observers.Count == 0)
                {
                    INSNotificationClient client = this;
                    NahimicSettingsWPFControls.NahimicSettingsControl.s_NahimicSettings.RegisterNotificationClient(ref client);
                }
                _observers.Add(observer);
            }
        }

        public void UnregisterObserver(IProfileObserver observer)
        {
            lock (_observers)
            {
                _observers.Remove(observer);
                // Checked after Remove, so this branch also runs whenever the list is left empty.
                if (_observers.Count == 0)
                {
                    INSNotificationClient client = this;
                    NahimicSettingsWPFControls.NahimicSettingsControl.s_NahimicSettings.UnregisterNotificationClient(ref client);
                }
            }
        }


        //INSNotificationClient Interface members

        public void ProfileChanged(INSProfile profile)
        {
            // Observers run synchronously on the library's calling thread while the lock is held.
            // UserProfileControl posts its work to its Dispatcher and returns at once.
            lock (_observers)
            {
                foreach (var o in _observers)
                {
                    o.ProfileChanged(profile);
                }
            }
        }

        /// <summary>
        /// The remaining members are required by INSNotificationClient but are not forwarded to
        /// observers.
        /// </summary>
        public void ApplicationAdded(INSApplication pApplication)
        {
        }

        public void ApplicationChanged(INSApplication pApplication)
        {
            // Application changes reach observers as ApplicationProfileChanged, and each observer
            // works out what changed.
            lock (_observers)
            {
                foreach (var o in _observers)
                {
                    o.ApplicationProfileChanged(pApplication);
                }
            }
        }

        public void ApplicationRemoved(INSApplication pApplication)
        {
        }

        public void ApplicationSettingChanged(INSApplication pApplication, ENahimicSetting eSetting)
        {
        }

        public void ApplicationStreamListChanged(INSApplication pApplication)
        {
        }

        public void GlobalSettingChanged(ENahimicSetting eSetting)
        {
        }

        public void GlobalStreamListChanged()
        {
        }

        public void ProfileAdded(INSProfile pProfile)
        {
        }

        public void ProfileRemoved(INSProfile pProfile)
        {
        }

        public void ProfileSettingChanged(INSProfile pProfile, ENahimicSetting eSetting)
        {
        }
    }
}
