/*
 * Watches the keyboard backlight for a requested span of time and reports each status change
 * through the progress callback, then returns the status at the end as the final payload. The
 * request must carry a cancel handle. Its payload holds a setting list whose intermediate-duration
 * entry gives the span as a TimeSpan string. While watching, KeyboardControl's background monitor
 * runs and a named event signals changes, and each signal triggers a fresh status read. A request
 * without a setting list gets the current status at once, while cancellation and bad input end
 * with an empty payload.
 */
using Evritra.VantageService.Utilities.Contract;
using SerializeUtil = Evritra.VantageService.Utilities.SerializeUtil;
using ThinkKeyboardAddin.PayloadTypes;
using ThinkKeyboardAddin.Entry.Dispatcher;
using Keyboard_Core;
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace ThinkKeyboardAddin.ContractHandlers
{
    public static class GetSettingsOnChangeCommand
    {
        public static readonly CommandHandlerOnChange Handle = Handler;

        public static Response Handler(Request req, Action<Response> progressCallback = null)
        {
            var response = new Response();
            try
            {
                // Without a cancel handle nothing is done and the default Response is returned.
                if (null != req.CancelEventHandle)
                {
                    WaitHandle cancelEvent = req.CancelEventHandle;
                    KeyboardSettingsRequest input = SerializeUtil.Serialization<KeyboardSettingsRequest>.FromJson(req.Payload);
                    if (input != null && input.List != null)
                    {
                        SettingList setList = input.List.FirstOrDefault();
                        // A list that is present but empty leaves the response untouched.
                        if (setList != null && setList.Items.Count > 0)
                        {
                            // Get the duration
                            if (!TimeSpan.TryParse(setList.Items.Find(x => (x.Key == KeyboardContractConstants.Get.ValueIntermediateDuration)).Value, out TimeSpan Duration))
                                throw new ArgumentNullException();
                            // Opening the event by name lets a signal raised elsewhere under the
                            // same name reach this wait; auto-reset means each signal releases one
                            // wait and then clears.
                            EventWaitHandle backlightHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Lnv_Backlight_StatusChanged");
                           
                            KeyboardControl kctrl = new KeyboardControl();
                            // Calling this function makes the notifier start monitoring thread 
                            kctrl.StartBackgroundMonitor();
                            // The source cancels itself once Duration passes, e.g. "00:05:00"
                            // cancels after five minutes, which signals the token's wait handle
                            // and ends the loop. A missing duration entry or an unparsable value
                            // has already ended in the catch with an empty payload.
                            var timeoutHandle = new CancellationTokenSource(Duration);
                            try
                            {
                                WaitForBacklightChange(progressCallback, cancelEvent, backlightHandle, timeoutHandle.Token.WaitHandle, ref response);
                            }
                            finally
                            {
                                // Also reached when a cancel throws, so the monitor stops and the
                                // handles are released however the watch ends.
                                kctrl.StopBackgroundMonitor();
                                backlightHandle.Dispose();
                                timeoutHandle.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // The payload had no setting list, so the current status is returned
                        // without waiting.
                        GetCurrentBackLightStatus(ref response);
                    }
                }
            }
            catch (Exception)
            {
                // Not logging anything in case of cancel or aborting of the event
                response.Payload = string.Empty;
            }
            return response;
        }

        /// <summary>
        /// Loops on three handles until the duration handle fires, then writes the final status
        /// into res; does nothing if any handle is null.
        /// </summary>
        private static void WaitForBacklightChange(Action<Response> progressCallback, WaitHandle cancelEventHandle, WaitHandle backlightHandle, WaitHandle timeoutHandle, ref Response res)
        {
            if (null != cancelEventHandle && null != backlightHandle && null != timeoutHandle)
            {
                // WaitAny returns the lowest index among signalled handles, so this order gives
                // cancel priority over a change, and a change priority over the timeout.
                WaitHandle[] waitHandles = new WaitHandle[] { cancelEventHandle, backlightHandle, timeoutHandle };
                while (true)
                {
                    // Each wait is capped at 60 seconds; 0x102 is WaitTimeout and just waits again,
                    // so only the duration's own handle ends the watch.
                    var val = WaitHandle.WaitAny(waitHandles, 60000);
                    // Index 0 is the cancel handle; the thrown exception unwinds through the
                    // caller's finally and is caught in Handler, which clears the payload.
                    if (val == 0)
                    {
                        // User initiated cancellation. Stop listening to change notifications 
                        throw new Exception();
                    }
                    else if (val == 1)
                    {
                        // Each change gets its own Response so progress objects already handed out
                        // are not overwritten.
                        Response response = new Response();
                        GetCurrentBackLightStatus(ref response);
                        progressCallback?.Invoke(response);
                        continue;
                    }
                    // Stop listening, if requested duration elapsed
                    else if (val == 2)
                    {
                        break;
                    }

                }
                // Read after the loop, so the returned payload reflects the state when the
                // duration ran out.
                GetCurrentBackLightStatus(ref res);
            }
        }

        /// <summary>
        /// Fills only res.Payload, leaving the response's other fields as they were.
        /// </summary>
        private static void GetCurrentBackLightStatus(ref Response res)
        {
            SettingList settingList = new SettingList()
            {
                Items = new List<Setting>
                 {
                     GetKeyboardBLStatusSetting()
                 }
            };
            KeyboardSettingsResponse settingsResponse = new KeyboardSettingsResponse();
            settingsResponse.List = settingList;
            res.Payload = settingsResponse.ToJson();
        }
        /// <summary>
        /// The same read as the status setting in GetAllSettingsCommand, enabled whatever the read
        /// returned.
        /// </summary>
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
            setting.Value = ((BacklightLevelType)returnedStatus).ToString();
            setting.ErrorCode = (int)ret;
            setting.Enabled = XMLBoolean.True;
            return setting;
        }

    }
}
