/*
 * Exports the add-in to the host through MEF and hands every host call straight to a dispatcher.
 * Requests go to RequestDispatcher, and its Response is returned unchanged. Each event override
 * passes its argument untouched to the matching EventDispatcher method. The class keeps no state
 * of its own, so all behaviour lives in the dispatchers.
 */
namespace ThinkKeyboardAddin.Entry
{
    using System;
    using System.ComponentModel.Composition;
    using Evritra.VantageService.Utilities;
    using Evritra.VantageService.Utilities.Addin;
    using Evritra.VantageService.Utilities.Contract;
    using Evritra.VantageService.Utilities.EventHub.EventArgs;
    using ThinkKeyboardAddin.Entry.Dispatcher;

    /// <summary>
    /// The Export attribute registers this class as an IAddin for MEF composition; without it
    /// composition would not find the class.
    /// </summary>
    [Export(typeof(Evritra.Vantage.Addin.IAddin))]
    public class AddinEntry : AddinBase
    {

        /// <summary>
        /// Fixed name reported to the host for this add-in.
        /// </summary>
        public override string Name => "ThinkKeyboardAddin";

        /// <summary>
        /// The progress callback is passed through as is, so any intermediate responses come from
        /// the dispatcher, not from here.
        /// </summary>
        public override Response HandleRequest(Request req, Action<Response> progressCallback) {
            return RequestDispatcher.HandleRequest(req, progressCallback);
        }
        public override void OnAppxDeploymentEvent(AppxDeploymentEventArgs eventArgs) {
            EventDispatcher.OnAppxDeploymentEvent(eventArgs);
        }

        public override void OnRegistryChange(RegistryChangeEventArgs eventArgs) {
            EventDispatcher.OnRegistryChange(eventArgs);
        }

        public override void OnProcMonEvent(ProcessMonitorEventArgs eventArgs) {
            EventDispatcher.OnProcMonEvent(eventArgs);
        }

        public override void OnCustomEvents(Event e) {
            EventDispatcher.OnCustomEvents(e);
        }

        public override void OnDeviceChange(DeviceChangeEventArgs eventArgs) {
            EventDispatcher.OnDeviceChange(eventArgs);
        }

        public override void OnNetworkChange(NetworkChangeEventArgs eventArgs) {
            EventDispatcher.OnNetworkChange(eventArgs);
        }

        public override void OnPowerEvent(PowerEventArgs eventArgs) {
            EventDispatcher.OnPowerEvent(eventArgs);
        }

        public override void OnSchedulerEvent(ScheduleEventArgs eventArgs) {
            EventDispatcher.OnSchedulerEvent(eventArgs);
        }

        public override void OnSessionChange(SessionChangeEventArgs eventArgs) {
            EventDispatcher.OnSessionChange(eventArgs);
        }

        public override void OnWlanEvent(WlanEventArgs eventArgs) {
            EventDispatcher.OnWlanEvent(eventArgs);
        }
    }
}
