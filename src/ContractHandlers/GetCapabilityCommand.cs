/*
 * Answers whether the keyboard backlight can be controlled, as a one-item capability list in the
 * JSON payload. An HID machine is taken as capable without a probe. Otherwise capability is
 * decided by trying to read the backlight level through KeyboardControl. An exception inside the
 * probe becomes a NoCapability code on the response, and one elsewhere becomes Unknown.
 */
using Evritra.VantageService.Utilities.Contract;
using Evritra.VantageService.Utilities;
using ThinkKeyboardAddin.Entry.Dispatcher;
using ThinkKeyboardAddin.PayloadTypes;
using Keyboard_Core;
using System;

namespace ThinkKeyboardAddin.ContractHandlers
{
    public static class GetCapabilityCommand
    {
        public static readonly CommandHandler Handle = Handler;

        public static Response Handler(String payload, Action<Response> progressCallback = null)
        {
            var response = new Response();
            try
            {
                CapabilityList capabilityList = new CapabilityList();
                Capability capability;
                // False comes only from an exception inside the probe; a failed level read still
                // yields a capability, with value "False".
                bool ret = GetBacklightCapability(out capability);
                if (ret)
                {
                    capabilityList.Items.Add(capability);

                    CapabilityResponse capabilitiesResponse = new CapabilityResponse();
                    capabilitiesResponse.List = capabilityList;
                    response.Payload = capabilitiesResponse.ToJson();

                    response.ErrorDesc = "Success";
                }
                else
                {
                    response.ErrorCode = (int)ErrorCodeType.NoCapability;
                }
            }
            catch (Exception)
            {
                response.ErrorCode = (int)ErrorCodeType.Unknown;
            }

            return response;
        }

        private static bool GetBacklightCapability(out Capability capability)
        {
            bool bReturn = true;
            try
            {
                var capa = new Capability();
                capa.key = KeyboardContractConstants.Get.ValueKeyboardBacklightControl;
                // Check if the machine is HID Machine
                if (HIDKeyboardControl.Instance.HidKeyboardMachine)
                {
                    // bool.ToString gives "True" or "False", the strings placed in the value.
                    capa.value = true.ToString();
                }
                else
                {
                    var kctrl = new KeyboardControl();
                    int level = 0;
                    // A return of 0 counts as success; any non-zero result, e.g. 1, reports the
                    // backlight as not controllable. The level read is discarded.
                    if (kctrl.GetKeyboardBackLightLevel(ref level) == 0)
                    {
                        capa.value = true.ToString();
                    }
                    else
                    {
                        capa.value = false.ToString();
                    }
                }
                capability = capa;
            }
            catch (Exception)
            {
                bReturn = false;
                // The out parameter must be assigned on every path, so the failure path sets it to
                // null before returning false.
                capability = null;
            }
            return bReturn;
        }
    }
}
