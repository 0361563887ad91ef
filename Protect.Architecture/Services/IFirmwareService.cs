using Protect.Architecture.Models;

namespace Protect.Architecture.Services;

/// <summary>
/// Firmware lookups work only on files already downloaded to this system.
/// </summary>
public interface IFirmwareService
{
    /// <summary>
    /// Gets the latest firmware to show in report
    /// </summary>
    Firmware? GetLatestFirmware();
    /// <summary>
    /// Gets all available firmwares on system. This is the firmwares the service has downloaded
    /// </summary>
    IReadOnlyList<Firmware> GetAvailableFirmwares();
}
