namespace Protect.Architecture.Models;

/// <summary>
/// The installer consists of the installer version and the installer path.
/// The installer version is a version of the installer.
/// The installer path is the path to a the installer file.
/// </summary>
public class Installer(InstallerVersion installerVersion, string installerPath)
{
    /// <summary>
    /// Returns the installer version.
    /// </summary>
    /// <value>An installer version.</value>
    public InstallerVersion InstallerVersion { get; } = installerVersion;

    /// <summary>
    /// Gets the path to the installer file.
    /// </summary>
    public string InstallerPath { get; } = installerPath;
}
