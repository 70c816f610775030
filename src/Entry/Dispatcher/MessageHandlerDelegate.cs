using Evritra.VantageService.Utilities.Contract;
using System;

namespace ThinkKeyboardAddin.Entry.Dispatcher
{
    /// <summary>
    /// MessageHandler Interface Define which all Command Handler needed to implement.
    /// </summary>
    /// <param name="payload">Specify the input message in Json format</param>
    /// <param name="progressCallback">Specify the progress callback function, to send progress to outside</param>
    /// <returns>The result of message handling, in Json format</returns>
    public delegate Response CommandHandler(String payload, Action<Response> progressCallback = null);

    /// <summary>
    /// MessageHandlerOnChange Interface Define which all Command Handler needed to implement.
    /// </summary>
    /// <param name="req">Specify the request</param>
    /// <param name="progressCallback">Specify the progress callback function, to send progress to outside</param>
    /// <returns>The result of message handling, in Json format</returns>
    public delegate Response CommandHandlerOnChange(Request req, Action<Response> progressCallback = null);
}
