/*
 * Immutable holder for the user data directory, database connection string, API key and proxy base
 * URL, each set once at construction.
 */
using Protect.Architecture.Configuration;

namespace Protect.Infrastructure.Configuration
{
    public class ApplicationSettings : IApplicationSettings
    {
        public ApplicationSettings(string userDataDirectory, string dbConnectionString, string apikey, string proxyBaseUrl)
        {
            UserDataDirectory = userDataDirectory;
            DbConnectionString = dbConnectionString;
            ApiKey = apikey;
            // The proxyBaseUrl argument is exposed under the name ProxyAPIBaseUrl.
            ProxyAPIBaseUrl = proxyBaseUrl;
        }

        public string UserDataDirectory { get; }

        public string DbConnectionString { get; }

        public string ApiKey { get; }

        public string ProxyAPIBaseUrl { get; }
    }
}
