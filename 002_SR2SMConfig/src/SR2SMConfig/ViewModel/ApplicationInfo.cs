/*
 * Keeps one store's radar settings as doubles in a dictionary. A constructor opens the store and
 * Load reads each listed setting into the dictionary. The properties read and write only that
 * cache and raise PropertyChanged, and Save writes every cached value back through the same store.
 * Nothing reaches the store between Load and Save. Equality, hashing, sorting and display go by Id
 * and name.
 */
using NahimicSettingsControlLib;
using NahimicTools.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PellaRen
{
    /// <summary>
    /// An application of the SonicMapper profiles and its radar settings, read from the application's store and
    /// written back by Save.
    /// </summary>
    public class ApplicationInfo : INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// Load and Save read and write these settings as floats; a setting added here is loaded
        /// and saved but has no property unless one is written for it.
        /// </summary>
        static readonly ENahimicSetting[] s_floatSettings =
        {
            ENahimicSetting.kSonicMapperTransparency,
            ENahimicSetting.kSonicMapperSize,
            ENahimicSetting.kSonicMapperSignalTransparency,
            ENahimicSetting.kSonicMapperSignalSmoothness,
            ENahimicSetting.kSonicMapperPositionX,
            ENahimicSetting.kSonicMapperPositionY
        };

        /// <summary>
        /// Load and Save read and write these settings as ints; the cache keeps their uint bit
        /// pattern, so the shortcut properties can expose them as uint.
        /// </summary>
        static readonly ENahimicSetting[] s_intSettings =
        {
            ENahimicSetting.kSonicMapperEnhancer,
            ENahimicSetting.kSonicMapperShortKeyToggleDisplay,
            ENahimicSetting.kSonicMapperShortKeyNextEnhancer,
            ENahimicSetting.kSonicMapperShortKeyToggleAudioEnhancer,
            ENahimicSetting.kSonicMapperShortKeyOpacityIncrease,
            ENahimicSetting.kSonicMapperShortKeyOpacityDecrease,
            ENahimicSetting.kSonicMapperShortKeyNextPosition,
            ENahimicSetting.kSonicMapperShortKeyNextSize
        };

        readonly INSStore _store;

        /// <summary>
        /// Load fills one entry for every setting in both arrays, and the getters and SetValue rely
        /// on that, since a missing key would throw KeyNotFoundException.
        /// </summary>
        readonly Dictionary<ENahimicSetting, double> _values = new Dictionary<ENahimicSetting, double>();

        readonly string _name;

        public event PropertyChangedEventHandler PropertyChanged;

        public ApplicationInfo(INSControl nsControl, string id, IntPtr pGfxClient)
        {
            this.Id = id;
            this.PtrGfxClient = pGfxClient;

            INSApplication nsApplication;
            // The application is opened by its ID to read its name and full path and to open its
            // own store, which stays in _store for Load and Save.
            nsControl.OpenApplication(id, out nsApplication);
            nsApplication.GetName(out _name);
            string fullPath;
            nsApplication.GetFullPath(out fullPath);
            this.FullPath = fullPath;
            nsApplication.OpenStore(out _store);
            Load();
        }

        /// <summary>
        /// Leaves PtrGfxClient as IntPtr.Zero.
        /// </summary>
        public ApplicationInfo(INSControl nsControl, string id) : this(nsControl, id, IntPtr.Zero)
        {
        }

        /// <summary>
        /// The default values, as the global store holds them: what the Reset buttons give back.
        /// </summary>
        public ApplicationInfo(INSControl nsControl)
        {
            // Uses the control's own store, so Id, FullPath and the name stay null: ToString
            // returns null and GetHashCode returns 0.
            nsControl.OpenStore(out _store);
            Load();
        }

        public string Id { get; private set; }

        public string FullPath { get; private set; }

        public IntPtr PtrGfxClient { get; private set; }

        public float SonicMapperTransparency
        {
            get { return (float)_values[ENahimicSetting.kSonicMapperTransparency]; }
            set { SetValue(ENahimicSetting.kSonicMapperTransparency, value); }
        }

        public float SonicMapperSize
        {
            get { return (float)_values[ENahimicSetting.kSonicMapperSize]; }
            set { SetValue(ENahimicSetting.kSonicMapperSize, value); }
        }

        public float SonicMapperSignalTransparency
        {
            get { return (float)_values[ENahimicSetting.kSonicMapperSignalTransparency]; }
            set { SetValue(ENahimicSetting.kSonicMapperSignalTransparency, value); }
        }

        public float SonicMapperSignalSmoothness
        {
            get { return (float)_values[ENahimicSetting.kSonicMapperSignalSmoothness]; }
            set { SetValue(ENahimicSetting.kSonicMapperSignalSmoothness, value); }
        }

        public SMPosition SonicMapperPosition
        {
            get
            {
                return new SMPosition { XRatio = (float)_values[ENahimicSetting.kSonicMapperPositionX],
                                        YRatio = (float)_values[ENahimicSetting.kSonicMapperPositionY] };
            }
            // Unlike the other setters, this writes both ratios and raises PropertyChanged every
            // time, even when neither ratio changed.
            set
            {
                _values[ENahimicSetting.kSonicMapperPositionX] = value.XRatio;
                _values[ENahimicSetting.kSonicMapperPositionY] = value.YRatio;
                OnPropertyChanged("SonicMapperPosition");
            }
        }

        public EnhancerType Enhancer
        {
            get { return (EnhancerType)_values[ENahimicSetting.kSonicMapperEnhancer]; }
            // The enum is cached as its int value, and the getter casts the double back to the
            // enum.
            set { SetValue(ENahimicSetting.kSonicMapperEnhancer, (int)value); }
        }

        public uint ShortKeyToggleDisplay
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyToggleDisplay]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyToggleDisplay, value); }
        }

        public uint ShortKeyNextEnhancer
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyNextEnhancer]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyNextEnhancer, value); }
        }

        public uint ShortKeyToggleAudioEnhancer
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyToggleAudioEnhancer]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyToggleAudioEnhancer, value); }
        }

        public uint ShortKeyOpacityIncrease
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyOpacityIncrease]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyOpacityIncrease, value); }
        }

        public uint ShortKeyOpacityDecrease
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyOpacityDecrease]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyOpacityDecrease, value); }
        }

        public uint ShortKeyNextPosition
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyNextPosition]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyNextPosition, value); }
        }

        public uint ShortKeyNextSize
        {
            get { return (uint)_values[ENahimicSetting.kSonicMapperShortKeyNextSize]; }
            set { SetValue(ENahimicSetting.kSonicMapperShortKeyNextSize, value); }
        }

        INSSetting OpenSetting(ENahimicSetting eSetting)
        {
            INSSetting setting;
            _store.OpenSetting(eSetting, out setting);
            return setting;
        }

        void Load()
        {
            foreach (var eSetting in s_floatSettings)
            {
                float value;
                OpenSetting(eSetting).GetFloatSetting(out value);
                _values[eSetting] = value;
            }
            foreach (var eSetting in s_intSettings)
            {
                int value;
                OpenSetting(eSetting).GetIntSetting(out value);
                // The int is reinterpreted as uint before it widens to double, so a stored -1 is
                // cached as 4294967295; Save reverses this.
                _values[eSetting] = (uint)value;
            }
        }

        /// <summary>
        /// Writes every cached value, changed or not, opening each setting again through the store:
        /// floats first, then ints, each in array order.
        /// </summary>
        public void Save()
        {
            foreach (var eSetting in s_floatSettings)
            {
                OpenSetting(eSetting).SetFloatSetting((float)_values[eSetting]);
            }
            foreach (var eSetting in s_intSettings)
            {
                // Worked example: a cached 4294967295 converts to uint 4294967295, and the
                // unchecked cast to int gives -1, the value Load first read.
                OpenSetting(eSetting).SetIntSetting((int)(uint)_values[eSetting]);
            }
        }

        /// <summary>
        /// The compiler fills propertyName with the calling property's name, such as
        /// SonicMapperSize, so callers pass only the setting and the value.
        /// </summary>
        void SetValue(ENahimicSetting eSetting, double value, [CallerMemberName] string propertyName = null)
        {
            // The comparison is exact: a float widened to double compares equal only when the same
            // float is set again, and then no event is raised.
            if (_values[eSetting] == value)
                return;
            _values[eSetting] = value;
            OnPropertyChanged(propertyName);
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int CompareTo(object obj)
        {
            // Orders by display name, ignoring case under the current culture, so "alpha" sorts
            // before "Beta".
            return string.Compare(ToString(), obj.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            ApplicationInfo other = obj as ApplicationInfo;
            // Two instances are equal when their Ids match, whatever their cached values, so two
            // defaults instances, both with a null Id, are equal.
            return other != null && other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing only the Id, with 0 for the null Id of a defaults
            // instance.
            return this.Id == null ? 0 : this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
