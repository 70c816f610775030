/*
 * Receives every host event that AddinEntry forwards, with one static method per event kind. Every
 * body is empty, so each event is accepted and dropped without side effects. Because AddinEntry
 * only forwards, adding behaviour for an event means filling in its method here.
 */
namespace ThinkKeyboardAddin.Entry.Dispatcher
{
    using Evritra.VantageService.Utilities.Contract;
    using Evritra.VantageService.Utilities.EventHub.EventArgs;

    public static class EventDispatcher
    {
        /// <summary>
        /// Custom events arrive as a contract Event rather than an EventArgs type.
        /// </summary>
        public static void OnCustomEvents(Event @event) {
        }

        public static void OnAppxDeploymentEvent(AppxDeploymentEventArgs eventArgs) {
        }

        public static void OnRegistryChange(RegistryChangeEventArgs eventArgs) {
        }

        public static void OnProcMonEvent(ProcessMonitorEventArgs eventArgs) {
        }

        public static void OnDeviceChange(DeviceChangeEventArgs eventArgs) {
        }

        public static void OnNetworkChange(NetworkChangeEventArgs eventArgs) {
        }

        public static void OnPowerEvent(PowerEventArgs eventArgs) {
        }

        public static void OnSchedulerEvent(ScheduleEventArgs eventArgs) {
        }

        public static void OnSessionChange(SessionChangeEventArgs eventArgs) {
        }

        public static void OnWlanEvent(WlanEventArgs eventArgs) {
        }


    }
}
