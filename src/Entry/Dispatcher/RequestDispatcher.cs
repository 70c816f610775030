using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evritra.VantageService.Utilities.Contract;
using ThinkKeyboardAddin.ContractHandlers;
using ThinkKeyboardAddin.PayloadTypes;

namespace ThinkKeyboardAddin.Entry.Dispatcher
{
    /// <summary>
    /// The RequestDispatcher is kind of HTTP server handler
    /// It accepts the request and find out corresponding command handler 
    /// then invoke it to handle the request, and return the response
    /// </summary>
    public static class RequestDispatcher
    {
        /// <summary>
        /// Map that defines Contract and Command Handlers, by which we can get
        /// CommandHandler based on specific contract name and command name
        /// </summary>
        public static readonly Dictionary<String, Dictionary<String, CommandHandler>> ContractHandlerMap =
            new Dictionary<String, Dictionary<String, CommandHandler>>
            {
                {
                    KeyboardContractConstants.Get.ContractName,
                    new Dictionary<string, CommandHandler>()
                    {
                        { KeyboardContractConstants.Get.CommandNameGetCapabilities, GetCapabilityCommand.Handle},
                        { KeyboardContractConstants.Get.CommandNameGetAllSettings, GetAllSettingsCommand.Handle},
                        { KeyboardContractConstants.Get.CommandNameGetBacklight, GetAllSettingsCommand.Handle},
                        { KeyboardContractConstants.Get.CommandNameSetBacklight, SetBackLightCommand.Handle}
                    }
                },
            };

        /// <summary>
        /// HandleRequest
        /// </summary>
        /// <param name="req">Specify the input request</param>
        /// <param name="progressCallback">Specify the progress callback function, to send progress to outside</param>
        /// <returns>The response of the request handling, in Json format</returns>
        public static Response HandleRequest(Request req, Action<Response> progressCallback = null)
        {
            // Every failure below, including a null Contract or Command or a throwing handler,
            // comes back as a response carrying the exception HResult and message instead of
            // propagating to the caller.
            try
            {
                // Both the contract and the command must be registered; an unknown pair falls
                // through to the change-watch check and then to the 404 response.
                if (ContractHandlerMap.ContainsKey(req.Contract) &&
                     ContractHandlerMap[req.Contract].ContainsKey(req.Command))
                {
                    // Only the payload string reaches these handlers, so none of them can see the
                    // request's cancel handle.
                    return ContractHandlerMap[req.Contract][req.Command](req.Payload, progressCallback);
                }
                // The change-watch command is kept out of the map because its handler needs the
                // whole Request, including CancelEventHandle, not just the payload.
                if( req.Contract.Equals(KeyboardContractConstants.Get.ContractName) && req.Command.Equals(KeyboardContractConstants.Get.CommandNameGetBacklightOnSystemChange))
                {
                    // Reading Result blocks this caller until the whole watch period ends, and any
                    // exception from the task arrives wrapped in an AggregateException.
                    return Task.Run(() =>
                    {
                        return GetSettingsOnChangeCommand.Handle(req, progressCallback);
                    }).Result;
                }
                // Return failed response if no corresponding command handler found
                return new Response()
                {
                    ErrorDesc = req.Contract + "-" + req.Command + " is not supported",
                    ErrorCode = 404,
                    Type = ResponseType.Simple
                };
            }
            catch (Exception ex)
            {
                // Type is left at its default here, unlike the 404 response.
                return new Response()
                {
                    ErrorCode = ex.HResult,
                    ErrorDesc = ex.Message
                };
            }
        }
    }
}
