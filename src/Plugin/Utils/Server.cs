/*
 * Maps short configuration keys to server environments, and each environment to a host name.
 * FromString turns a key into an Environment, falling back to Unknown. HostnameForServer then
 * gives the host for that environment; Unknown yields an empty string.
 */
using System.Collections.Generic;

namespace PluginCommon.Utils
{
    public static class Server
    {
        public enum Environment
        {
            Development,
            Live,
            Local,
            Stage,
            Unknown
        }

        /// <summary>
        /// Keys are matched with the dictionary's default comparer, so case matters: "dev" maps to
        /// Development but "Dev" does not.
        /// </summary>
        public static readonly Dictionary<string, Environment> EnvironmentConfiguration = new Dictionary<string, Environment>
        {
            { "dev", Environment.Development },
            { "live", Environment.Live },
            { "local", Environment.Local },
            { "stage", Environment.Stage }
        };

        /// <summary>
        /// The Local host string carries a port ("localhost:446"), unlike the others.
        /// </summary>
        internal static string HostnameForServer(this Environment environment)
        {
            switch (environment)
            {
                case Environment.Development:
                    return "dev.plugin-host.example";

                case Environment.Live:
                    return "www.plugin-host.example";

                case Environment.Local:
                    return "localhost:446";

                case Environment.Stage:
                    return "stage.plugin-host.example";

                default:
                    return string.Empty;
            }
        }

        public static Environment FromString(string environment)
        {
            // For example, "stage" gives Stage and "prod" gives Unknown; a null key throws from
            // TryGetValue.
            return EnvironmentConfiguration.TryGetValue(environment, out var result) ? result : Environment.Unknown;
        }
    }
}
