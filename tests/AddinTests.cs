using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evritra.Vantage.Addin;
using Evritra.VantageService.Utilities.Contract;
using Evritra.VantageService.Utilities.EventHub.EventArgs;
using Microsoft.Win32;
using ThinkKeyboardAddin.PayloadTypes;
using Xunit;

// The tests share one device file and the HIDKeyboardControl singleton.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThinkKeyboardAddin.Tests
{
    public class AddinTests
    {
        /// <summary>
        /// Send's default contract; the unsupported-request theory passes another one to get the
        /// 404 answer.
        /// </summary>
        private const string Contract = "SystemManagement.Keyboard";
        private const string Hid = "VID_17EF&PID_60EE";

        /// <summary>
        /// Found as the host finds it: MEF over the folder that holds the add-in.
        /// </summary>
        private static readonly IAddin Addin = new CompositionContainer(new DirectoryCatalog(KeyboardHelper.AssemblyDirectory)).GetExportedValue<IAddin>();

        private static string DeviceFile => Path.Combine(KeyboardHelper.AssemblyDirectory, "KeyboardDevice.txt");

        /// <summary>
        /// Writes the simulated machine that the device stand-in reads beside the assemblies.
        /// </summary>
        private static void Device(string lines)
        {
            File.WriteAllText(DeviceFile, lines);
        }

        private static Response Send(string command, string payload = null, WaitHandle cancel = null, Action<Response> progress = null, string contract = Contract)
        {
            return Addin.HandleRequest(new Request() { Contract = contract, Command = command, Payload = payload, CancelEventHandle = cancel }, progress);
        }

        private static string Settings(string key, string value)
        {
            // Key and value are pasted in unescaped, so neither may hold a quote or backslash;
            // Settings("KeyboardBacklightStatus", "1") yields one settingList entry holding one
            // setting with that key and value.
            return "{\"settingList\":[{\"setting\":[{\"key\":\"" + key + "\",\"value\":\"" + value + "\"}]}]}";
        }

        private static Setting Setting(Response response, string key)
        {
            // Single fails the test when the key is missing or repeated, so each call also checks
            // that the setting appears exactly once.
            return KeyboardSettingsResponse.FromJson(response.Payload).List.Items.Single(setting => setting.Key == key);
        }

        private static string Status(Response response)
        {
            return Setting(response, "KeyboardBacklightStatus").Value;
        }

        private static int? SetResult(Response response)
        {
            return CommonResponse.FromJson(response.Payload).ErrorCode;
        }

        [Fact]
        public void Discovery_FindsTheExportAndItsName()
        {
            Assert.Equal("ThinkKeyboardAddin", Addin.Name);
        }

        /// <summary>
        /// Level 2 alone is capable and level 0 alone is not; level 0 with a connected HID keyboard
        /// is capable again.
        /// </summary>
        [Theory]
        [InlineData("BacklightLevel=2\n", "True")]
        [InlineData("BacklightLevel=0\n", "False")]
        [InlineData("BacklightLevel=0\n" + Hid + "=0\n", "True")]
        public void GetCapability_FollowsTheKeyboard(string device, string capable)
        {
            Device(device);

            CapabilityResponse response = CapabilityResponse.FromJson(Send("Get-Capability").Payload);

            Capability capability = Assert.Single(response.List.Items);
            Assert.Equal("KeyboardBacklightControl", capability.key);
            Assert.Equal(capable, capability.value);
        }

        [Theory]
        [InlineData("Get-All-Settings")]
        [InlineData("Get-Backlight")]
        public void GetAllSettings_AnswersTheBuiltInLevelAndStatus(string command)
        {
            Device("BacklightLevel=2\nBacklightStatus=1\n");

            Response response = Send(command);

            // BacklightLevel=2 is reported as TwoLevels and BacklightStatus=1 as Level_1.
            Assert.Equal("TwoLevels", Setting(response, "KeyboardBacklightLevel").Value);
            Assert.Equal("Level_1", Status(response));
        }

        [Fact]
        public void GetAllSettings_TakesTheHidKeyboardsLevelFromTheFileAndItsOwnStatus()
        {
            Device("BacklightLevel=2\nBacklightStatus=1\n" + Hid + "=2\n");

            Response response = Send("Get-All-Settings");

            // With the HID line present, the level is OneLevel and the status is that line's 2,
            // not BacklightStatus=1.
            Assert.Equal("OneLevel", Setting(response, "KeyboardBacklightLevel").Value);
            Assert.Equal("Level_2", Status(response));
        }

        [Fact]
        public void GetAllSettings_WithoutBacklight_DisablesTheLevel()
        {
            Device("BacklightLevel=0\n");

            Setting level = Setting(Send("Get-All-Settings"), "KeyboardBacklightLevel");

            Assert.Equal("NoCapability", level.Value);
            Assert.Equal(XMLBoolean.False, level.Enabled);
            Assert.Equal(1, level.ErrorCode);
        }

        /// <summary>
        /// The status is accepted both as a level name and as a bare number.
        /// </summary>
        [Theory]
        [InlineData("Level_2", "Level_2")]
        [InlineData("1", "Level_1")]
        public void SetBacklight_IsReadBack(string value, string status)
        {
            Device("BacklightLevel=2\nBacklightStatus=0\n");

            Assert.Equal(0, SetResult(Send("Set-Backlight", Settings("KeyboardBacklightStatus", value))));

            Assert.Equal(status, Status(Send("Get-Backlight")));
        }

        [Fact]
        public void SetBacklight_GoesToTheConnectedHidKeyboard()
        {
            Device("BacklightLevel=2\nBacklightStatus=0\n" + Hid + "=0\n");

            Assert.Equal(0, SetResult(Send("Set-Backlight", Settings("KeyboardBacklightStatus", "Level_1"))));

            // Read straight from the file: the HID line took the new status and the built-in
            // status kept its 0.
            string[] device = File.ReadAllLines(DeviceFile);
            Assert.Contains(Hid + "=1", device);
            Assert.Contains("BacklightStatus=0", device);
        }

        [Fact]
        public void SetBacklight_WithoutAUsableStatus_AnswersUnknownAndChangesNothing()
        {
            Device("BacklightLevel=2\nBacklightStatus=2\n");

            // An empty payload fails the request itself (ErrorCode 3, no payload), while an
            // unknown status value answers 3 inside the payload; the Get-Backlight call then shows
            // the stored status is still 2.
            Response empty = Send("Set-Backlight", "");
            Response noStatus = Send("Set-Backlight", Settings("KeyboardBacklightStatus", "Bright"));

            Assert.Equal(3, empty.ErrorCode);
            Assert.Null(empty.Payload);
            Assert.Equal(3, SetResult(noStatus));
            Assert.Equal("Level_2", Status(Send("Get-Backlight")));
        }

        [Fact]
        public async Task Watch_ReportsASetMadeDuringIt_ThenTheStatusAtItsEnd()
        {
            Device("BacklightLevel=2\nBacklightStatus=0\n");
            string reported = null;
            ManualResetEventSlim seen = new ManualResetEventSlim();
            // A three-second watch whose cancel handle is never set, so only its duration ends it.
            Task<Response> watch = Task.Run(() => Send("Get-BacklightOnSystemChange", Settings("IntermediateResponseDuration", "00:00:03"), new ManualResetEvent(false), progress =>
            {
                // Off is what the watch starts on; only a status set below counts.
                if (Status(progress) != "Off")
                {
                    reported = Status(progress);
                    seen.Set();
                }
            }));

            // A set can land before the watch starts to look, so the status alternates until one
            // is reported.
            for (int i = 0; !watch.IsCompleted; i++)
            {
                // Alternating Level_1 and Level_2 makes each set a real change the monitor can
                // see; each round waits up to 500 ms for a report, and the loop also ends once the
                // watch finishes.
                Send("Set-Backlight", Settings("KeyboardBacklightStatus", i % 2 == 0 ? "Level_1" : "Level_2"));
                if (seen.Wait(500))
                    break;
            }

            Assert.StartsWith("Level_", reported);
            // The watch's final answer equals the status after the last set.
            Assert.Equal(Status(Send("Get-Backlight")), Status(await watch));
        }

        [Fact]
        public async Task Watch_CancelledOrWithoutDuration_AnswersAnEmptyPayload()
        {
            Device("BacklightLevel=2\nBacklightStatus=1\n");

            // A cancel handle that is already set, and a payload without
            // IntermediateResponseDuration, both end at once with an empty payload.
            Response cancelled = Send("Get-BacklightOnSystemChange", Settings("IntermediateResponseDuration", "00:00:05"), new ManualResetEvent(true));
            Response noDuration = Send("Get-BacklightOnSystemChange", Settings("KeyboardBacklightStatus", "1"), new ManualResetEvent(false));

            Assert.Equal(string.Empty, cancelled.Payload);
            Assert.Equal(string.Empty, noDuration.Payload);

            // A five-minute watch outlasts a quiet minute, and its cancel stops the device's monitor.
            ManualResetEvent cancel = new ManualResetEvent(false);
            Task<Response> watch = Task.Run(() => Send("Get-BacklightOnSystemChange", Settings("IntermediateResponseDuration", "00:05:00"), cancel));
            // The watch must still be running after 61 seconds.
            Assert.NotSame(watch, await Task.WhenAny(watch, Task.Delay(61000)));
            cancel.Set();
            Assert.Equal(string.Empty, (await watch).Payload);
            await Task.Delay(300);
            using (EventWaitHandle changed = new EventWaitHandle(false, EventResetMode.AutoReset, "Lnv_Backlight_StatusChanged"))
            {
                // Clears a signal left from earlier on this auto-reset event, so only a later
                // change can set it.
                changed.WaitOne(0);
                Device("BacklightLevel=2\nBacklightStatus=2\n");
                // A running watcher would signal this change within about 100 ms; silence for 500
                // ms shows none is left.
                Assert.False(changed.WaitOne(500));
            }
        }

        [Fact]
        public void Watch_WithAnUnparsablePayload_AnswersTheStatusAtOnce()
        {
            Device("BacklightLevel=2\nBacklightStatus=2\n");

            // A payload that is not JSON gives an answer right away with the current status rather
            // than a watch.
            Assert.Equal("Level_2", Status(Send("Get-BacklightOnSystemChange", "not json", new ManualResetEvent(false))));
        }

        [Theory]
        [InlineData("SystemManagement.Display", "Get-Capability")]
        [InlineData(Contract, "Get-Volume")]
        public void UnknownContractOrCommand_IsNotSupported(string contract, string command)
        {
            Response response = Send(command, contract: contract);

            Assert.Equal(404, response.ErrorCode);
            // The description joins the contract and command with a hyphen.
            Assert.Equal(contract + "-" + command + " is not supported", response.ErrorDesc);
        }

        [Fact]
        public void DeviceChange_IsAccepted_AndThePluggedKeyboardIsUsedNext()
        {
            Device("BacklightLevel=2\nBacklightStatus=0\n");
            // The first request lets the add-in see the machine without the HID keyboard, so the
            // later request checks that the device-change event makes it pick up the newly added
            // line.
            Send("Get-All-Settings");
            Device("BacklightLevel=2\nBacklightStatus=0\n" + Hid + "=2\n");

            Addin.OnDeviceChange(new DeviceChangeEventArgs());

            Response response = Send("Get-All-Settings");
            Assert.Equal("OneLevel", Setting(response, "KeyboardBacklightLevel").Value);
            Assert.Equal("Level_2", Status(response));
        }

        [Fact]
        public void Registry_ReadsValuesUnderLocalMachine()
        {
            const string node = @"SOFTWARE\ThinkKeyboardAddinTests";
            // Writing under LocalMachine needs rights to create keys there, so this test fails
            // without them.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(node))
            {
                key.SetValue("Present", "yes");
            }
            try
            {
                Assert.True(KeyboardHelper.ReadRegistryValue(node, "Present", out string present));
                Assert.Equal("yes", present);
                // A missing value still reads as success with an empty string; only
                // IsRegistryValueAvailable tells it apart from a present value.
                Assert.True(KeyboardHelper.ReadRegistryValue(node, "Missing", out string missing));
                Assert.Equal(string.Empty, missing);
                Assert.True(KeyboardHelper.IsRegistryValueAvailable(node, "Present"));
                Assert.False(KeyboardHelper.IsRegistryValueAvailable(node, "Missing"));
            }
            finally
            {
                // Deleted even when an assertion fails, so no test key is left under LocalMachine.
                Registry.LocalMachine.DeleteSubKeyTree(node);
            }
        }
    }
}
