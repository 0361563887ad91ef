namespace Protect.Architecture.Models;

/// <summary>
/// A firmware consists of the firmware version and the firmware path.
/// The firmware version is a version of the firmware.
/// The firmware path is the path to a the firmware file.
/// </summary>
public class Firmware(FirmwareVersion firmwareVersion, string firmwarePath)
{
    /// <summary>
    /// Returns the firmware version.
    /// </summary>
    /// <value>A firmware version.</value>
    public FirmwareVersion FirmwareVersion { get; } = firmwareVersion;

    /// <summary>
    /// Gets the path to the firmware file.
    /// </summary>
    public string FirmwarePath { get; } = firmwarePath;
}
