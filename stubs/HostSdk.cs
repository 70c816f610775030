// Stand-in for the host service's add-in SDK, which can't be had here: only the members that the
// add-in, the example host and the tests call. The host that loads add-ins is not rebuilt; the
// example under example/ does its part.
using System;
using System.Threading;
using Evritra.VantageService.Utilities.Contract;
using Evritra.VantageService.Utilities.EventHub.EventArgs;
using Newtonsoft.Json;

namespace Evritra.Vantage.Addin
{
    /// <summary>
    /// What the host finds through MEF and calls: requests, and the host events it delivers.
    /// </summary>
    public interface IAddin
    {
        string Name { get; }

        Response HandleRequest(Request req, Action<Response> progressCallback);

        void OnAppxDeploymentEvent(AppxDeploymentEventArgs eventArgs);
        void OnRegistryChange(RegistryChangeEventArgs eventArgs);
        void OnProcMonEvent(ProcessMonitorEventArgs eventArgs);
        void OnCustomEvents(Event e);
        void OnDeviceChange(DeviceChangeEventArgs eventArgs);
        void OnNetworkChange(NetworkChangeEventArgs eventArgs);
        void OnPowerEvent(PowerEventArgs eventArgs);
        void OnSchedulerEvent(ScheduleEventArgs eventArgs);
        void OnSessionChange(SessionChangeEventArgs eventArgs);
        void OnWlanEvent(WlanEventArgs eventArgs);
    }
}

namespace Evritra.VantageService.Utilities.Addin
{
    using Evritra.Vantage.Addin;

    public abstract class AddinBase : IAddin
    {
        public abstract string Name { get; }

        public abstract Response HandleRequest(Request req, Action<Response> progressCallback);

        public abstract void OnAppxDeploymentEvent(AppxDeploymentEventArgs eventArgs);
        public abstract void OnRegistryChange(RegistryChangeEventArgs eventArgs);
        public abstract void OnProcMonEvent(ProcessMonitorEventArgs eventArgs);
        public abstract void OnCustomEvents(Event e);
        public abstract void OnDeviceChange(DeviceChangeEventArgs eventArgs);
        public abstract void OnNetworkChange(NetworkChangeEventArgs eventArgs);
        public abstract void OnPowerEvent(PowerEventArgs eventArgs);
        public abstract void OnSchedulerEvent(ScheduleEventArgs eventArgs);
        public abstract void OnSessionChange(SessionChangeEventArgs eventArgs);
        public abstract void OnWlanEvent(WlanEventArgs eventArgs);
    }
}

namespace Evritra.VantageService.Utilities.Contract
{
    public class Request
    {
        public string Contract { get; set; }
        public string Command { get; set; }
        public string Payload { get; set; }

        /// <summary>
        /// Set by the host when the caller cancels a long-running request.
        /// </summary>
        public WaitHandle CancelEventHandle { get; set; }
    }

    public class Response
    {
        public string Payload { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDesc { get; set; }
        public ResponseType Type { get; set; }
    }

    public enum ResponseType
    {
        None = 0,
        Simple
    }

    public class Event
    {
    }
}

namespace Evritra.VantageService.Utilities.EventHub.EventArgs
{
    public class AppxDeploymentEventArgs { }
    public class RegistryChangeEventArgs { }
    public class ProcessMonitorEventArgs { }
    public class DeviceChangeEventArgs { }
    public class NetworkChangeEventArgs { }
    public class PowerEventArgs { }
    public class ScheduleEventArgs { }
    public class SessionChangeEventArgs { }
    public class WlanEventArgs { }
}

namespace Evritra.VantageService.Utilities.SerializeUtil
{
    /// <summary>
    /// JSON wire form of a payload class, shaped by its JsonProperty and JsonIgnore attributes.
    /// </summary>
    public class Serialization<T> where T : class
    {
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Null for a null, empty or unparsable payload; it never throws.
        /// </summary>
        public static T FromJson(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
