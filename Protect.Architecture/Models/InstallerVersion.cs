namespace Protect.Architecture.Models;

/// <summary>
/// An <c>InstallerVersion</c> containes version numbers in the form Major.Minor.
/// </summary>
public class InstallerVersion(int major, int minor)
{
    /// <summary>
    /// Gets the installer major version as an integer.
    /// </summary>
    /// <value>An installer major version number as an integer.</value>
    public int Major { get; } = major;

    /// <summary>
    /// Gets the installer minor version as an integer.
    /// </summary>
    /// <value>An installer minor version number as an integer.</value>
    public int Minor { get; } = minor;
    /// <summary>
    /// Renders as "Major.Minor", for example "3.12". There is no build part, unlike
    /// FirmwareVersion.
    /// </summary>
    public string VersionPresentation { get => $"{this.Major}.{this.Minor}"; }

    /// <summary>
    /// Compares the InstallerVersion against one that is provided as input.
    /// Returns true if the <paramref name="input"/> version is 'newer' than this instance.
    /// </summary>
    /// <param name="input">A InstallerVersion to compare against.</param>
    /// <returns><c>true</c> if <paramref name="input"/> parameter has a later version.</returns>
    public bool IsNewer(InstallerVersion input)
    {
        // The result is strict. Equal versions are not newer, and 3.1 is newer than 2.9.
        var isNewer = false;
        if (input.Major > this.Major ||
            (input.Major == this.Major && input.Minor > this.Minor))
        {
            isNewer = true;
        }

        return isNewer;
    }
    /// <summary>
    /// True for any difference, upgrade or downgrade. A null input throws.
    /// </summary>
    public bool IsDifferentFrom(InstallerVersion input)
    {
        var isDiffirent = false;
        if (input.Major != this.Major ||
            input.Minor != this.Minor)
        {
            isDiffirent = true;
        }
        return isDiffirent;
    }
}
