// Stand-in for the Nahimic settings service's interfaces (the audio driver's COM server, NahimicSettingsControlLib):
// only the members that Sonic Studio and the Sonic Radar config program call. NSService.cs does the work behind them.
using System;

namespace NahimicSettingsControlLib
{
    public enum ENahimicSetting
    {
        kNs_KeyboardMode,
        kCaptureFxOn,
        kMicEffectCompressorOn,
        kMicEffectCompressorThreshold,
        kMicEffectNoiseGateOn,
        kMicEffectNoiseGateThreshold,
        kMicEffect_AmbientNoiseReduction,
        kMicEffect_AmbientNoiseReductionIntensity,
        kSpkVirtualSurroundOn,
        kSonicMapperTransparency,
        kSonicMapperSize,
        kSonicMapperSignalTransparency,
        kSonicMapperSignalSmoothness,
        kSonicMapperPositionX,
        kSonicMapperPositionY,
        kSonicMapperEnhancer,
        kSonicMapperShortKeyToggleDisplay,
        kSonicMapperShortKeyNextEnhancer,
        kSonicMapperShortKeyToggleAudioEnhancer,
        kSonicMapperShortKeyOpacityIncrease,
        kSonicMapperShortKeyOpacityDecrease,
        kSonicMapperShortKeyNextPosition,
        kSonicMapperShortKeyNextSize
    }

    public interface INSSetting
    {
        void GetBoolSetting(out bool pbValue);
        void SetBoolSetting(bool bValue);
        void GetFloatSetting(out float pfValue);
        void SetFloatSetting(float fValue);
        void GetIntSetting(out int piValue);
        void SetIntSetting(int iValue);
    }

    public interface INSStore
    {
        void OpenSetting(ENahimicSetting eSetting, out INSSetting ppSetting);
        void ImportFromFile(string bstrFilePath);
        void ExportToFile(string bstrFilePath);
    }

    public interface INSProfile
    {
        void GetId(out Guid pId);
        void GetName(out string pbstrName);
        void Reset();
        void OpenStore(out INSStore ppStore);
    }

    public interface INSApplication
    {
        void GetId(out string pbstrId);
        void GetName(out string pbstrName);
        void GetFullPath(out string pbstrFullPath);
        void GetProfile(out INSProfile ppProfile);
        void SetProfile(INSProfile pProfile);
        void OpenStore(out INSStore ppStore);
    }

    public interface INSNotificationClient
    {
        void ProfileChanged(INSProfile pProfile);
        void ApplicationAdded(INSApplication pApplication);
        void ApplicationChanged(INSApplication pApplication);
        void ApplicationRemoved(INSApplication pApplication);
        void ApplicationSettingChanged(INSApplication pApplication, ENahimicSetting eSetting);
        void ApplicationStreamListChanged(INSApplication pApplication);
        void GlobalSettingChanged(ENahimicSetting eSetting);
        void GlobalStreamListChanged();
        void ProfileAdded(INSProfile pProfile);
        void ProfileRemoved(INSProfile pProfile);
        void ProfileSettingChanged(INSProfile pProfile, ENahimicSetting eSetting);
    }

    public interface INSControl
    {
        void OpenStore(out INSStore ppStore);
        void OpenProfile(Guid id, out INSProfile ppProfile);
        void GetProfileCount(out int piCount);
        void GetProfile(int iIndex, out INSProfile ppProfile);
        void OpenDefaultApplication(out INSApplication ppApplication);
        void OpenApplication(string bstrId, out INSApplication ppApplication);
        void RegisterNotificationClient(ref INSNotificationClient pClient);
        void UnregisterNotificationClient(ref INSNotificationClient pClient);
    }
}
