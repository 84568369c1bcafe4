// Stand-in for the Nahimic settings service (the audio driver's COM server): one shared in-process instance holding a
// global store, a store for each of the five profiles and for each application, a default application with its profile,
// factory defaults, and notifications to the registered clients. Its state is kept in one file under the user's local
// application data, loaded at first use and written at every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NahimicSettingsControlLib
{
    internal class NSService : INSControl
    {
        internal static readonly NSService Instance = new NSService();

        const string DefaultApplicationId = "Default";

        // What a store holds until a value is written to it, and what a profile's Reset gives back.
        static readonly Dictionary<ENahimicSetting, double> s_factoryDefaults = new Dictionary<ENahimicSetting, double>
        {
            { ENahimicSetting.kSonicMapperTransparency, 3 },
            { ENahimicSetting.kSonicMapperSize, 5 },
            { ENahimicSetting.kSonicMapperSignalTransparency, 3 },
            { ENahimicSetting.kSonicMapperSignalSmoothness, 5 },
            { ENahimicSetting.kSonicMapperPositionX, 0.5 },
            { ENahimicSetting.kSonicMapperPositionY, 0.5 },
            { ENahimicSetting.kSonicMapperEnhancer, 9 },
            // one virtual-key code a byte: Ctrl + Alt + key
            { ENahimicSetting.kSonicMapperShortKeyToggleDisplay, 0x521211 },
            { ENahimicSetting.kSonicMapperShortKeyNextEnhancer, 0x451211 },
            { ENahimicSetting.kSonicMapperShortKeyToggleAudioEnhancer, 0x411211 },
            { ENahimicSetting.kSonicMapperShortKeyOpacityIncrease, 0x261211 },
            { ENahimicSetting.kSonicMapperShortKeyOpacityDecrease, 0x281211 },
            { ENahimicSetting.kSonicMapperShortKeyNextPosition, 0x501211 },
            { ENahimicSetting.kSonicMapperShortKeyNextSize, 0x531211 },
        };

        readonly string _stateFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NahimicSettings", "NahimicSettings.state");
        readonly List<INSNotificationClient> _clients = new List<INSNotificationClient>();
        readonly NSServiceStore _globalStore;
        readonly List<NSServiceProfile> _profiles = new List<NSServiceProfile>();
        // the default application first, then the applications of the SonicMapper profiles
        internal readonly List<NSServiceApplication> Applications = new List<NSServiceApplication>();

        NSService()
        {
            _globalStore = new NSServiceStore(this, "global", e => Notify(c => c.GlobalSettingChanged(e)), () => { });
            string[] profileNames = { "Gaming", "Music", "Movie", "Communication", "Custom" };
            for (int i = 0; i < profileNames.Length; ++i)
            {
                _profiles.Add(new NSServiceProfile(this, new Guid(i + 1, 0, 0, new byte[8]), profileNames[i]));
            }
            Applications.Add(new NSServiceApplication(this, DefaultApplicationId, DefaultApplicationId, "", _profiles[0]));
            Load();
        }

        internal static double FactoryDefault(ENahimicSetting eSetting)
        {
            double value;
            return s_factoryDefaults.TryGetValue(eSetting, out value) ? value : 0;
        }

        internal static string FormatValue(KeyValuePair<ENahimicSetting, double> value)
        {
            return value.Key + "\t" + value.Value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static KeyValuePair<ENahimicSetting, double> ParseValue(string line)
        {
            string[] fields = line.Split('\t');
            return new KeyValuePair<ENahimicSetting, double>((ENahimicSetting)Enum.Parse(typeof(ENahimicSetting), fields[0]),
                                                             double.Parse(fields[1], CultureInfo.InvariantCulture));
        }

        IEnumerable<NSServiceStore> Stores
        {
            get { return new[] { _globalStore }.Concat(_profiles.Select(p => p.Store)).Concat(Applications.Select(a => a.Store)); }
        }

        internal NSServiceApplication FindApplication(string id)
        {
            lock (this)
            {
                return Applications.FirstOrDefault(a => a.Id == id);
            }
        }

        // lines "app <id> <name> <full path> <profile>", then "set <store> <setting> <value>", separated by tabs
        void Load()
        {
            if (!File.Exists(_stateFilePath))
                return;
            foreach (string line in File.ReadAllLines(_stateFilePath))
            {
                string[] fields = line.Split(new[] { '\t' }, 3);
                if (fields[0] == "app")
                {
                    string[] app = line.Split('\t');
                    NSServiceApplication application = FindApplication(app[1]);
                    if (application == null)
                        Applications.Add(application = new NSServiceApplication(this, app[1], app[2], app[3], null));
                    application.Profile = _profiles.First(p => p.Name == app[4]);
                }
                else
                {
                    var value = ParseValue(fields[2]);
                    Stores.First(s => s.Key == fields[1]).Values[value.Key] = value.Value;
                }
            }
        }

        internal void Save()
        {
            lock (this)
            {
                var lines = Applications.Select(a => string.Join("\t", "app", a.Id, a.Name, a.FullPath, a.Profile.Name))
                    .Concat(Stores.SelectMany(s => s.Values.Select(v => "set\t" + s.Key + "\t" + FormatValue(v))));
                Directory.CreateDirectory(Path.GetDirectoryName(_stateFilePath));
                File.WriteAllLines(_stateFilePath, lines.ToArray());
            }
        }

        internal void Notify(Action<INSNotificationClient> notification)
        {
            INSNotificationClient[] clients;
            lock (_clients)
            {
                clients = _clients.ToArray();
            }
            foreach (var client in clients)
            {
                notification(client);
            }
        }

        internal void AddApplication(string id, string name, string fullPath)
        {
            NSServiceApplication application;
            lock (this)
            {
                if (FindApplication(id) != null)
                    throw new InvalidOperationException("The application " + id + " exists already");
                Applications.Add(application = new NSServiceApplication(this, id, name, fullPath, _profiles[0]));
                Save();
            }
            Notify(c => c.ApplicationAdded(application));
        }

        public void OpenStore(out INSStore ppStore)
        {
            ppStore = _globalStore;
        }

        public void OpenProfile(Guid id, out INSProfile ppProfile)
        {
            ppProfile = _profiles.FirstOrDefault(p => p.Id == id) ?? throw new ArgumentException("No profile " + id);
        }

        public void GetProfileCount(out int piCount)
        {
            piCount = _profiles.Count;
        }

        public void GetProfile(int iIndex, out INSProfile ppProfile)
        {
            ppProfile = _profiles[iIndex];
        }

        public void OpenDefaultApplication(out INSApplication ppApplication)
        {
            ppApplication = Applications[0];
        }

        public void OpenApplication(string bstrId, out INSApplication ppApplication)
        {
            ppApplication = FindApplication(bstrId) ?? throw new ArgumentException("No application " + bstrId);
        }

        public void RegisterNotificationClient(ref INSNotificationClient pClient)
        {
            lock (_clients)
            {
                _clients.Add(pClient);
            }
        }

        public void UnregisterNotificationClient(ref INSNotificationClient pClient)
        {
            lock (_clients)
            {
                _clients.Remove(pClient);
            }
        }
    }

    internal class NSServiceStore : INSStore
    {
        readonly NSService _service;
        readonly Action<ENahimicSetting> _settingChanged;
        readonly Action _replaced;
        internal readonly string Key;
        // the values written to this store; the others are the factory defaults
        internal readonly Dictionary<ENahimicSetting, double> Values = new Dictionary<ENahimicSetting, double>();

        internal NSServiceStore(NSService service, string key, Action<ENahimicSetting> settingChanged, Action replaced)
        {
            _service = service;
            Key = key;
            _settingChanged = settingChanged;
            _replaced = replaced;
        }

        internal double Get(ENahimicSetting eSetting)
        {
            lock (_service)
            {
                double value;
                return Values.TryGetValue(eSetting, out value) ? value : NSService.FactoryDefault(eSetting);
            }
        }

        internal void Set(ENahimicSetting eSetting, double value)
        {
            lock (_service)
            {
                if (Get(eSetting) == value)
                    return;
                Values[eSetting] = value;
                _service.Save();
            }
            _settingChanged(eSetting);
        }

        internal void Replace(IEnumerable<KeyValuePair<ENahimicSetting, double>> values)
        {
            lock (_service)
            {
                Values.Clear();
                foreach (var value in values)
                {
                    Values[value.Key] = value.Value;
                }
                _service.Save();
            }
            _replaced();
        }

        public void OpenSetting(ENahimicSetting eSetting, out INSSetting ppSetting)
        {
            ppSetting = new NSServiceSetting(this, eSetting);
        }

        public void ImportFromFile(string bstrFilePath)
        {
            Replace(File.ReadAllLines(bstrFilePath).Select(NSService.ParseValue).ToList());
        }

        public void ExportToFile(string bstrFilePath)
        {
            File.WriteAllLines(bstrFilePath, Enum.GetValues(typeof(ENahimicSetting)).Cast<ENahimicSetting>()
                .Select(e => NSService.FormatValue(new KeyValuePair<ENahimicSetting, double>(e, Get(e)))).ToArray());
        }
    }

    internal class NSServiceSetting : INSSetting
    {
        readonly NSServiceStore _store;
        readonly ENahimicSetting _eSetting;

        internal NSServiceSetting(NSServiceStore store, ENahimicSetting eSetting)
        {
            _store = store;
            _eSetting = eSetting;
        }

        public void GetBoolSetting(out bool pbValue) { pbValue = _store.Get(_eSetting) != 0; }
        public void SetBoolSetting(bool bValue) { _store.Set(_eSetting, bValue ? 1 : 0); }
        public void GetFloatSetting(out float pfValue) { pfValue = (float)_store.Get(_eSetting); }
        public void SetFloatSetting(float fValue) { _store.Set(_eSetting, fValue); }
        public void GetIntSetting(out int piValue) { piValue = (int)_store.Get(_eSetting); }
        public void SetIntSetting(int iValue) { _store.Set(_eSetting, iValue); }
    }

    internal class NSServiceProfile : INSProfile
    {
        internal readonly Guid Id;
        internal readonly string Name;
        internal readonly NSServiceStore Store;

        internal NSServiceProfile(NSService service, Guid id, string name)
        {
            Id = id;
            Name = name;
            Store = new NSServiceStore(service, "profile:" + name, e => service.Notify(c => c.ProfileSettingChanged(this, e)),
                                       () => service.Notify(c => c.ProfileChanged(this)));
        }

        public void GetId(out Guid pId) { pId = Id; }
        public void GetName(out string pbstrName) { pbstrName = Name; }
        public void OpenStore(out INSStore ppStore) { ppStore = Store; }

        public void Reset()
        {
            Store.Replace(Enumerable.Empty<KeyValuePair<ENahimicSetting, double>>());
        }
    }

    internal class NSServiceApplication : INSApplication
    {
        readonly NSService _service;
        internal readonly string Id;
        internal readonly string Name;
        internal readonly string FullPath;
        internal readonly NSServiceStore Store;
        internal NSServiceProfile Profile;

        internal NSServiceApplication(NSService service, string id, string name, string fullPath, NSServiceProfile profile)
        {
            _service = service;
            Id = id;
            Name = name;
            FullPath = fullPath;
            Profile = profile;
            Store = new NSServiceStore(service, "app:" + id, e => service.Notify(c => c.ApplicationSettingChanged(this, e)),
                                       () => service.Notify(c => c.ApplicationChanged(this)));
        }

        public void GetId(out string pbstrId) { pbstrId = Id; }
        public void GetName(out string pbstrName) { pbstrName = Name; }
        public void GetFullPath(out string pbstrFullPath) { pbstrFullPath = FullPath; }
        public void GetProfile(out INSProfile ppProfile) { ppProfile = Profile; }
        public void OpenStore(out INSStore ppStore) { ppStore = Store; }

        public void SetProfile(INSProfile pProfile)
        {
            lock (_service)
            {
                Profile = (NSServiceProfile)pProfile;
                _service.Save();
            }
            _service.Notify(c => c.ApplicationChanged(this));
        }
    }
}
