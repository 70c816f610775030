/*
 * Holds the fixed strings of the SystemManagement.Keyboard contract: its name and version, the
 * command names, the payload type names and the setting keywords. One instance is built on the
 * first read of Get and returned on every later read. Every setter is private, so the object
 * initializer in Get is the only place these strings are assigned.
 */
namespace ThinkKeyboardAddin.PayloadTypes
{
    public class KeyboardContractConstants
    {
        public static KeyboardContractConstants Get
        {
            get
            {
                // Built on the first read; later reads skip the initializer and return the cached
                // object.
                if (_contractConstants == null)
                {
                    // Some property names differ from their strings: CommandNameGetCapabilities is
                    // "Get-Capability" and ValueFnLockStatus is "FnLock". Use the properties
                    // rather than deriving the wire text from the names.
                    _contractConstants = new KeyboardContractConstants()
                    {
                        ContractName = "SystemManagement.Keyboard",
                        ContractVersion = "1.0.0.0",

                        CommandNameGetAllSettings = "Get-All-Settings",
                        CommandNameGetAllSettingsOnSystemChange = "Get-All-SettingsOnSystemChange",
                        CommandNameGetCapabilities = "Get-Capability",
                        CommandNameGetBacklight = "Get-Backlight",
                        CommandNameGetBacklightOnSystemChange = "Get-BacklightOnSystemChange",
                        CommandNameSetBacklight = "Set-Backlight",
                        CommandNameGetPrimeKey = "Get-PrimeKey",
                        CommandNameGetFnLockStatus = "Get-FnLockStatus",
                        CommandNameGetFnLockStatusOnSystemChange= "Get-FnLockStatusOnSystemChange",
                        CommandNameSetFnLockStatus = "Set-FnLockStatus",

                        DataTypeCapabilityResponse = "CapabilityResponse",
                        DataTypeKeyboardRequest = "KeyboardSettingsRequest",
                        DataTypeKeyboardResponse = "KeyboardSettingsResponse",
                        DataTypeCommonResponse = "CommonResponse",

                        ValueKeyboardBacklightControl = "KeyboardBacklightControl",
                        ValueKeyboardBacklightStatus = "KeyboardBacklightStatus",
                        ValueKeyboardBacklightLevel = "KeyboardBacklightLevel",
                        ValuePrimeKey = "PrimeKey",
                        ValueFnLockStatus = "FnLock",
                        ValueIntermediateDuration = "IntermediateResponseDuration"
                    };
                }
                return _contractConstants;
            }
        }

        private static KeyboardContractConstants _contractConstants;

        public string ContractName { get; private set; }

        public string ContractVersion { get; private set; }

        public string CommandNameGetCapabilities { get; private set; }

        public string CommandNameGetBacklight { get; private set; }

        /// <summary>
        /// Each OnSystemChange variant is a separate command string from its plain counterpart, for
        /// example "Get-BacklightOnSystemChange" beside "Get-Backlight".
        /// </summary>
        public string CommandNameGetBacklightOnSystemChange { get; private set; }
        public string CommandNameSetBacklight { get; private set; }
        
        public string CommandNameGetPrimeKey { get; private set; }

        public string CommandNameGetFnLockStatus { get; private set; }
        public string CommandNameGetFnLockStatusOnSystemChange { get; private set; }
        public string CommandNameSetFnLockStatus { get; private set; }
        
        public string CommandNameGetAllSettings { get; private set; }
        public string CommandNameGetAllSettingsOnSystemChange { get; private set; }

        /// <summary>
        /// The DataType strings equal the names of payload classes in this namespace, such as
        /// CommonResponse and KeyboardSettingsRequest.
        /// </summary>
        public string DataTypeCommonResponse { get; private set; }

        // request
        public string DataTypeKeyboardRequest { get; private set; }

        public string DataTypeKeyboardResponse { get; private set; }

        public string DataTypeCapabilityResponse { get; private set; }

        // key word
        public string ValueKeyboardBacklightControl { get; private set; }

        /// <summary>
        /// The Value strings are setting keywords, separate from the command names; the backlight
        /// alone has three, for control, status and level.
        /// </summary>
        public string ValueKeyboardBacklightStatus { get; private set; }

        public string ValueKeyboardBacklightLevel { get; private set; }
        public string ValuePrimeKey { get; private set; }

        public string ValueFnLockStatus { get; private set; }
        public string ValueIntermediateDuration { get; private set; }
    }
}
