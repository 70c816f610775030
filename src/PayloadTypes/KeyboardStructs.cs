/*
 * Declares enums shared across payloads. BacklightLevelType names are the status strings the
 * handlers send and parse, and ErrorCodeType values are sent as integer error codes.
 */
using System.Xml.Serialization;

namespace ThinkKeyboardAddin.PayloadTypes
{
    /// <summary>
    ///  Terminologies in the payload for keyboard commands : item, settings, list
    /// </summary>
    public enum BacklightLevelType
    {
        Off = 0,
        Level_1 = 1,
        Level_2 = 2,
        Auto = 3,
        DisabledOff = 4
    }

    public enum XMLType
    {
        BOOLEAN = 0,
        ONOFF,
        INT,
        DOUBLE,
        STRING
    };

    /// <summary>
    /// True is 0, so an unset XMLBoolean field defaults to True; XmlEnum sets each member's name
    /// under XML serialization.
    /// </summary>
    public enum XMLBoolean
    {
        [XmlEnum(Name = "True")]
        True = 0,
        [XmlEnum(Name = "False")]
        False
    };

    public enum XMLOnOff
    {
        [XmlEnum(Name = "On")]
        On = 0,
        [XmlEnum(Name = "Off")]
        Off
    };

    /// <summary>
    /// Cast to int for ErrorCode fields, e.g. NoCapability is sent as 1.
    /// </summary>
    public enum ErrorCodeType
    {
        Success = 0,
        NoCapability = 1,
        InvalidOption = 2,
        Unknown = 3
    };

    public enum PrimeKeyType
    {
        Hotkey = 0,
        Fnkey
    };
}
