/*
 * Declares payload enums: CapabilitiesType is a bit-flag set, and BacklightMaxLevelType names the
 * level numbers read from the keyboard.
 */
using System;
using ThinkKeyboardAddin.Entry.Dispatcher;

namespace ThinkKeyboardAddin.PayloadTypes
{
    /// <summary>
    ///  Terminologies in the payload : item, capability, list
    /// </summary>
    [Flags]
    public enum CapabilitiesType
    {
        None = 0,
        KeyboardBacklight_OneLevel = 1,
        KeyboardBacklight_TwoLevels = 2,
        /// <summary>
        /// Values are powers of two so they combine, e.g. OneLevel with FnLock is 1 | 4 = 5.
        /// </summary>
        FnLock = 4
    };
    /// <summary>
    /// GetAllSettingsCommand sends these member names as the backlight level value.
    /// </summary>
    public enum BacklightMaxLevelType
    {
        NoCapability = 0,
        OneLevel = 1,
        TwoLevels = 2,
        TwoLevelsRedWhite = 3,
        TwoLevelsAuto = 4
    };
}
