using System;
using System.Threading.Tasks;
using PluginCommon.Utils;

namespace PluginCommon.Example
{
    /// <summary>
    /// Prints the server environment named by the first argument, then fetches the URL of the second with a
    /// RequestHelper, authenticated with the third when given, and prints the body or the error status.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            // The environment and the URL are required; the token is optional.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PluginCommon.Example.exe <environment> <url> [token]");
                // Exit code 2 marks a usage error, kept apart from 1 for a failed request.
                return 2;
            }

            Console.WriteLine($"environment: {Server.FromString(args[0])}");

            using (var requestHelper = new RequestHelper())
            {
                if (args.Length > 2)
                {
                    requestHelper.AuthenticateRequests(args[2]);
                }

                var body = await requestHelper.SendGetRequestAsync(args[1]);
                var error = requestHelper.LastHttpResponseMessageError;
                // The last error response may be null, and only a non-success status fails the
                // run.
                if (error != null && !error.IsSuccessStatusCode)
                {
                    Console.WriteLine($"error: {(int)error.StatusCode} {error.StatusCode}");
                    return 1;
                }

                Console.Write(body);
            }

            return 0;
        }
    }
}
