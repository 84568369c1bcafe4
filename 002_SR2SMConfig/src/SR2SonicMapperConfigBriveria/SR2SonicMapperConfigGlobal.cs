/*
 * Declares hotkey action codes, setting categories and enhancer type codes. Each action group
 * starts at its category's base, so the category sits in the high byte of an action value.
 */
namespace PellaRen
{
    public enum ESMHotKeyAction
    {
        kShAc_None = 0,

        /// <summary>
        /// Members without an initializer count up from the previous one. For example, SizeDec is
        /// 0x0201 and NextSizePreset is 0x0210.
        /// </summary>
        kShAc_ToggleDisplay = (int)ESettingCategory.kCat_OverlayVisibility,

        kShAc_SizeInc = (int)ESettingCategory.kCat_OverlayClientZone,
        kShAc_SizeDec,
        kShAc_MoveLeft,
        kShAc_MoveUp,
        kShAc_MoveRight,
        kShAc_MoveDown,
        kShAc_DisplayPreset1,
        kShAc_DisplayPreset2,
        kShAc_DisplayPreset3,
        kShAc_DisplayPreset4,
        kShAc_DisplayPreset5,
        kShAc_DisplayPreset6,
        kShAc_DisplayPreset7,
        kShAc_DisplayPreset8,
        kShAc_DisplayPreset9,
        kShAc_NextPosPreset,
        kshAc_NextSizePreset,

        kShAc_OpacityInc = (int)ESettingCategory.kCat_OverlayOpacity,
        kShAc_OpacityDec,

        kShAc_NextEnhancer = (int)ESettingCategory.kCat_Enhancers,
        kShAc_ToggleAudioEnhancer,

        /// <summary>
        /// Its value is 0x0402, one past ToggleAudioEnhancer; it is not the number of actions.
        /// </summary>
        kSMHotKey_numHotKeys
    };

    enum ESettingCategory
    {
        kCat_OverlayVisibility = 0x0100,
        kCat_OverlayClientZone = 0x0200,
        kCat_OverlayOpacity = 0x0300,
        kCat_Enhancers = 0x0400,
    };

    //------

    public enum EnhancerType
    {
        /// <summary>
        /// The values skip 4, 5 and 8, so they cannot be used as indices or enumerated by counting
        /// up.
        /// </summary>
        kEnhancerType_LowRange = 1,
        kEnhancerType_MediumRange = 2,
        kEnhancerType_HighRange = 3,
        kEnhancerType_Fire = 6,
        kEnhancerType_Bomb = 7,
        kEnhancerType_AllThreats = 9
    }
}
