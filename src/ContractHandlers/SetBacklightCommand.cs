/*
 * Applies backlight status values from a JSON request and reports the outcome as a CommonResponse
 * payload. Only settings keyed as backlight status in the first setting list are acted on. Each
 * one is written through the HID control or KeyboardControl, depending on the machine type. The
 * code reported is the one from the last write, or Unknown if no write happened.
 */
using Evritra.VantageService.Utilities.Contract;
using SerializeUtil = Evritra.VantageService.Utilities.SerializeUtil;
using ThinkKeyboardAddin.PayloadTypes;
using ThinkKeyboardAddin.Entry.Dispatcher;
using Keyboard_Core;
using System;
using System.Linq;

namespace ThinkKeyboardAddin.ContractHandlers
{
    public static class SetBackLightCommand
    {
        public static readonly CommandHandler Handle = Handler;

        public static Response Handler(String payload, Action<Response> progressCallback = null)
        {
            var response = new Response();

            // Starts as Unknown so a request with no applicable setting reports Unknown.
            ErrorCodeType ret = ErrorCodeType.Unknown;

            try
            {
                if (string.IsNullOrEmpty(payload))
                {
                    // An empty payload is answered with the code on the outer Response and no
                    // payload, unlike the normal path.
                    response.ErrorCode = (int)ret;
                    return response;
                }

                KeyboardSettingsRequest settingsRequest = SerializeUtil.Serialization<KeyboardSettingsRequest>.FromJson(payload);

                if (null != settingsRequest)
                {
                    var kctrl = new KeyboardControl();
                    // Check if the machine is HID Machine
                    bool hidKeyboardMachine = HIDKeyboardControl.Instance.HidKeyboardMachine;

                    // Only the first list is read; a null List makes FirstOrDefault throw, which
                    // the outer catch turns into Unknown.
                    SettingList settingList = settingsRequest.List.FirstOrDefault();
                    if (null != settingList)
                    {
                        foreach (Setting set in settingList.Items)
                        {
                            if (set.Key == KeyboardContractConstants.Get.ValueKeyboardBacklightStatus)
                            {
                                BacklightLevelType level;

                                try
                                {
                                    // Enum.Parse accepts member names such as "Level_2"
                                    // (case-sensitive) and numeric strings such as "2"; a value it
                                    // rejects skips this setting and leaves ret unchanged.
                                    level = (BacklightLevelType)Enum.Parse(typeof(BacklightLevelType), set.Value);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                                // Check if the machine is HID Machine
                                if (hidKeyboardMachine)
                                {
                                    // Each matching setting overwrites ret, so with several, only
                                    // the last write's code is reported.
                                    ret = HIDKeyboardControl.Instance.SetKeyboardBackLightStatus((int)level);
                                }
                                else
                                {
                                    ret = (ErrorCodeType)kctrl.SetKeyboardBackLightStatus((int)level, null);
                                }
                            }
                        }
                    }
                }

                CommonResponse responsePayload = new CommonResponse();
                responsePayload.ErrorCode = (int)ret;
                response.Payload = responsePayload.ToJson();
            }
            catch (Exception)
            {
                // Here the code goes on the outer Response rather than into a payload.
                response.ErrorCode = (int)ErrorCodeType.Unknown;
            }

            return response;
        }
    }
}
