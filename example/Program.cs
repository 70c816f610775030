// Example host: does the host service's part, which can't be had here. It composes the add-in from
// this program's folder through MEF, sends it one request built from the arguments and prints the
// responses. Pressing Enter cancels a request that is still running.
using System;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using Evritra.Vantage.Addin;
using Evritra.VantageService.Utilities.Contract;

namespace HostExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: HostExample <contract> <command> [payload]");
                return 2;
            }

            using (var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory))
            using (var container = new CompositionContainer(catalog))
            {
                IAddin addin = container.GetExportedValue<IAddin>();
                Console.WriteLine("Add-in: " + addin.Name);

                var cancel = new ManualResetEvent(false);
                var request = new Request()
                {
                    Contract = args[0],
                    Command = args[1],
                    Payload = args.Length > 2 ? args[2] : null,
                    CancelEventHandle = cancel
                };
                // A line read from standard input cancels; the end of input cancels nothing.
                var input = new Thread(() =>
                {
                    if (Console.ReadLine() != null)
                        cancel.Set();
                });
                input.IsBackground = true;
                input.Start();

                Response response = addin.HandleRequest(request, progress => Console.WriteLine("Progress: " + progress.Payload));
                Console.WriteLine("ErrorCode: " + response.ErrorCode);
                Console.WriteLine("ErrorDesc: " + response.ErrorDesc);
                Console.WriteLine("Payload: " + response.Payload);
            }
            return 0;
        }
    }
}
