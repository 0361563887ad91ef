namespace Protect.Architecture.Models;
/// <summary>
/// A <c>FirmwareVersion</c> containes version numbers in the form Major.Minor.Build.
/// </summary>
public class FirmwareVersion(int major, int minor, int build)
{
    /// <summary>
    /// Gets the firmware major version as an integer.
    /// </summary>
    /// <value>A firmware major version number as an integer.</value>
    public int Major { get; } = major;

    /// <summary>
    /// Gets the firmware minor version as an integer.
    /// </summary>
    /// <value>A firmware minor version number as an integer.</value>
    public int Minor { get; } = minor;

    /// <summary>
    /// Gets the firmware build version as an integer.
    /// </summary>
    /// <value>A firmware build version number as an integer.</value>
    public int Build { get; } = build;

    /// <summary>
    /// Numbers are joined without padding, so 2.10.4 shows as "2.10.4". String order is not version
    /// order ("2.10" sorts before "2.9"), so compare with IsOlderThan.
    /// </summary>
    public string VersionPresentation { get => $"{this.Major}.{this.Minor}.{this.Build}"; }

    /// <summary>
    /// Compares the firmware version against one that is provided as input.
    /// Returns true if the <paramref name="input"/> version is 'newer' than this instance.
    /// </summary>
    /// <param name="input">A firmware version to compare against.</param>
    /// <returns><c>true</c> if <paramref name="input"/> parameter has a later version.</returns>
    public bool IsOlderThan(FirmwareVersion input)
    {
        // Major decides first, so 1.9.9 is older than 2.0.0 whatever the lower parts are.
        if (input.Major > this.Major)
        {
            return true;
        }
        else if (input.Major < this.Major)
        {
            return false;
        }

        // Minor is only compared when the majors are equal. For example, 2.3.7 is older than
        // 2.4.0.
        if (input.Minor > this.Minor)
        {
            return true;
        }
        else if (input.Minor < this.Minor)
        {
            return false;
        }

        // Build breaks the final tie. Equal versions give false, so "older" is strict. A null
        // input throws on the first dereference.
        return input.Build > this.Build;
    }
    /// <summary>
    /// True when any of the three parts differs, including downgrades, which IsOlderThan reports as
    /// false.
    /// </summary>
    public bool IsDifferentFrom(FirmwareVersion input)
    {
        var isDiffirent = false;
        // A null input throws here instead of counting as different.
        if (input.Major != this.Major ||
            input.Minor != this.Minor ||
            input.Build != this.Build)
        {
            isDiffirent = true;
        }
        return isDiffirent;
    }
}
