namespace Protect.Architecture.Configuration;

/// <summary>
/// Contains properties for the application settings.
/// </summary>
public interface IApplicationSettings
{
    /// <summary>
    /// Gets the path to the user data directory.
    /// </summary>
    string UserDataDirectory { get; }

    /// <summary>
    /// Gets the connection string to the internal database.
    /// </summary>
    string DbConnectionString { get; }

    /// <summary>
    /// Gets the API key.
    /// </summary>
    string ApiKey { get; }

    /// <summary>
    /// Gets the proxy api base url.
    /// </summary>
    string ProxyAPIBaseUrl { get; }
}
