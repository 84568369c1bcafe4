// Stand-in for the Nahimic WPF controls library (NahimicAPOSettingsWPFControls): the shared settings-service
// instance, the profile wrapper, the audio player that plays the test sound, and plain controls with no setting behind them.
using NahimicSettingsControlLib;
using System;
using System.Media;
using System.Threading;
using System.Windows.Controls;

namespace NahimicSettingsWPFControls
{
    public class NahimicSettingsControl
    {
        public static INSControl s_NahimicSettings = NSService.Instance;
    }

    public class NSProfile
    {
        public NSProfile(INSProfile insProfile)
        {
            INSProfile = insProfile;
            Guid id;
            insProfile.GetId(out id);
            ID = id;
            string name;
            insProfile.GetName(out name);
            Name = name;
        }

        public INSProfile INSProfile { get; private set; }
        public Guid ID { get; private set; }
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is NSProfile other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class NahimicAudioPlayer
    {
        readonly SoundPlayer _player = new SoundPlayer();

        // raised on the thread that called Play once the sound has ended or was stopped
        public event EventHandler AudioStopped;

        public void Load(string filePath)
        {
            _player.SoundLocation = filePath;
            _player.Load();
        }

        public void Play()
        {
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            new Thread(() =>
            {
                _player.PlaySync();
                context.Post(_ => AudioStopped?.Invoke(this, EventArgs.Empty), null);
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _player.Stop();
        }
    }

    public class NahimicSettingsOnOff : CheckBox { }

    public class NahimicSettingsSlider : Slider { }

    public class EQPresetComboBox : ComboBox { }

    public class NahimicSettingsReverbComboBox : ComboBox { }
}
