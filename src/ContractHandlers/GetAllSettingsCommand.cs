/*
 * Builds the reply for a read of the keyboard backlight: one setting for its level and one for its
 * status, gathered into a list and serialized to JSON as the response payload. Both settings pick
 * their source the same way. They read through the shared HIDKeyboardControl instance when it
 * reports an HID machine, and through a new KeyboardControl otherwise. The payload argument and
 * progress callback are not read.
 */
using Evritra.VantageService.Utilities.Contract;
using Evritra.VantageService.Utilities;
using ThinkKeyboardAddin.PayloadTypes;
using ThinkKeyboardAddin.Entry.Dispatcher;
using Keyboard_Core;
using System;

namespace ThinkKeyboardAddin.ContractHandlers
{
    public static class GetAllSettingsCommand
    {
        /// <summary>
        /// Exposes Handler as a CommandHandler delegate so a handler map can hold it.
        /// </summary>
        public static readonly CommandHandler Handle = Handler;

        public static Response Handler(String payload, Action<Response> progressCallback = null)
        {
            var response = new Response();
            SettingList settingList = new SettingList();

            settingList.Items.Add(GetKeyboardBLLevelSetting());
            settingList.Items.Add(GetKeyboardBLStatusSetting());

            KeyboardSettingsResponse settingsResponse = new KeyboardSettingsResponse();
            settingsResponse.List = settingList;
            // Errors are reported per setting inside the payload; this method never sets the outer
            // Response's ErrorCode.
            response.Payload = settingsResponse.ToJson();

            return response;
        }

        private static Setting GetKeyboardBLLevelSetting()
        {
            Setting setting = new Setting();
            setting.Key = KeyboardContractConstants.Get.ValueKeyboardBacklightLevel;
            // Starts at 0, so if the non-HID read leaves it unchanged the value renders as
            // NoCapability.
            int returnedLevel = 0;

            ErrorCodeType ret;
            // Check if the machine is HID Machine
            if (HIDKeyboardControl.Instance.HidKeyboardMachine)
            {
                ret = HIDKeyboardControl.Instance.GetKeyboardBackLightLevel(out returnedLevel);
            }
            else
            {
                ret = (ErrorCodeType)new KeyboardControl().GetKeyboardBackLightLevel(ref returnedLevel);
            }
            // The number is sent by its BacklightMaxLevelType name, e.g. 2 becomes "TwoLevels"; a
            // number with no member, such as 7, stays "7".
            setting.Value = ((BacklightMaxLevelType)returnedLevel).ToString();
            setting.ErrorCode = (int)ret;

            // Only NoCapability disables the setting; any other code, including Unknown, leaves it
            // enabled with that code attached.
            if (ret != ErrorCodeType.NoCapability)
            {
                setting.Enabled = XMLBoolean.True;
            }
            else
            {
                setting.Enabled = XMLBoolean.False;
            }

            return setting;
        }

        private static Setting GetKeyboardBLStatusSetting()
        {
            Setting setting = new Setting();
            int returnedStatus = 0;

            setting.Key = KeyboardContractConstants.Get.ValueKeyboardBacklightStatus;
            ErrorCodeType ret;
            // Check if the machine is HID Machine
            if (HIDKeyboardControl.Instance.HidKeyboardMachine)
            {
                ret = HIDKeyboardControl.Instance.GetKeyboardBackLightStatus(out returnedStatus);
            }
            else
            {
                ret = (ErrorCodeType)new KeyboardControl().GetKeyboardBackLightStatus(ref returnedStatus, null);
            }
            // Status is named by BacklightLevelType, so 3 becomes "Auto".
            setting.Value = ((BacklightLevelType)returnedStatus).ToString();
            setting.ErrorCode = (int)ret;

            // Unlike the level setting, status is enabled whatever the read returned.
            setting.Enabled = XMLBoolean.True;
            return setting;
        }

    }
}
