// Stand-in for the keyboard device library (Keyboard_Core), which drives real hardware and can't
// be had here. It simulates one machine through KeyboardDevice.txt in this assembly's folder,
// read on every call and written on every set, so that another process or a hand edit changes
// what a running program sees. Lines:
//   BacklightLevel=<n>                  built-in keyboard's max level, 0 = no backlight
//   BacklightStatus=<n>                 built-in keyboard's status
//   VID_<VendorId>&PID_<ProductId>=<n>  one per connected HID keyboard, with its status
// No file is a machine with a two-level built-in backlight, Off, and no HID keyboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Keyboard_Core
{
    public class HidKbdData
    {
        public string strVendorId { get; set; }
        public string strProductId { get; set; }
        public string GetHidUsagePage { get; set; }
        public string GetHidUsage { get; set; }
        public string SetHidUsagePage { get; set; }
        public string SetHidUsage { get; set; }
    }

    /// <summary>
    /// Results: 0 success, 1 no backlight, 2 invalid option (keyboard not connected or status
    /// outside 0 to 4).
    /// </summary>
    public class KeyboardControl
    {
        private const string LevelKey = "BacklightLevel";
        private const string StatusKey = "BacklightStatus";
        private const string StatusChangedEventName = "Lnv_Backlight_StatusChanged";
        private static readonly object MonitorLock = new object();
        private static int _monitorUsers;
        private static int _monitorGeneration;

        private const int DefaultLevel = 2;
        private static readonly string DeviceFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(KeyboardControl).Assembly.CodeBase).LocalPath), "KeyboardDevice.txt");

        public int GetKeyboardBackLightLevel(ref int level)
        {
            level = ReadValue(ReadDevice(), LevelKey, DefaultLevel);
            return level == 0 ? 1 : 0;
        }

        public int GetKeyboardBackLightStatus(ref int status, HidKbdData keyboard)
        {
            Dictionary<string, string> device = ReadDevice();
            string key = StatusKeyOf(device, keyboard, out int result);
            if (key != null)
                status = ReadValue(device, key, 0);
            return result;
        }

        public int SetKeyboardBackLightStatus(int status, HidKbdData keyboard)
        {
            Dictionary<string, string> device = ReadDevice();
            string key = StatusKeyOf(device, keyboard, out int result);
            if (key == null)
                return result;
            if (status < 0 || status > 4)
                return 2;
            device[key] = status.ToString();
            string temporary = DeviceFile + ".tmp";
            File.WriteAllLines(temporary, device.Select(line => line.Key + "=" + line.Value));
            // Replaced in one step, so a reader never sees a half-written file.
            if (File.Exists(DeviceFile))
                File.Replace(temporary, DeviceFile, null);
            else
                File.Move(temporary, DeviceFile);
            return 0;
        }

        public bool IsHidKBDConnected(HidKbdData keyboard)
        {
            return ReadDevice().ContainsKey(HidKeyOf(keyboard));
        }

        /// <summary>
        /// One watcher per process, kept while any caller that started it has not stopped it. It
        /// compares the statuses a few times a second and sets the named event on each change.
        /// </summary>
        public void StartBackgroundMonitor()
        {
            int generation;
            lock (MonitorLock)
            {
                if (_monitorUsers++ > 0)
                    return;
                generation = ++_monitorGeneration;
            }
            string last = StatusSnapshot();
            Thread watcher = new Thread(() =>
            {
                using (EventWaitHandle changed = new EventWaitHandle(false, EventResetMode.AutoReset, StatusChangedEventName))
                {
                    // A watcher from an earlier start that is still asleep ends here.
                    while (Volatile.Read(ref _monitorUsers) > 0 && Volatile.Read(ref _monitorGeneration) == generation)
                    {
                        Thread.Sleep(100);
                        string now;
                        try
                        {
                            now = StatusSnapshot();
                        }
                        catch (IOException)
                        {
                            // The file is being rewritten by hand; read it on the next round.
                            continue;
                        }
                        if (now != last)
                        {
                            last = now;
                            changed.Set();
                        }
                    }
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }

        public void StopBackgroundMonitor()
        {
            lock (MonitorLock)
            {
                if (_monitorUsers > 0)
                    _monitorUsers--;
            }
        }

        private static string StatusSnapshot()
        {
            return string.Join(";", ReadDevice().Where(line => line.Key != LevelKey));
        }

        /// <summary>
        /// The line that holds the keyboard's status, or null with the result that explains why
        /// there is none.
        /// </summary>
        private static string StatusKeyOf(Dictionary<string, string> device, HidKbdData keyboard, out int result)
        {
            result = 0;
            if (keyboard == null)
            {
                if (ReadValue(device, LevelKey, DefaultLevel) != 0)
                    return StatusKey;
                result = 1;
                return null;
            }
            string key = HidKeyOf(keyboard);
            if (device.ContainsKey(key))
                return key;
            result = 2;
            return null;
        }

        private static string HidKeyOf(HidKbdData keyboard)
        {
            return "VID_" + keyboard.strVendorId + "&PID_" + keyboard.strProductId;
        }

        private static int ReadValue(Dictionary<string, string> device, string key, int missing)
        {
            return device.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : missing;
        }

        private static Dictionary<string, string> ReadDevice()
        {
            Dictionary<string, string> device = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(DeviceFile))
                return device;
            foreach (string line in File.ReadAllLines(DeviceFile))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    device[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return device;
        }
    }
}
