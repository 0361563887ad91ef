/*
 * Returns fixed firmware entries instead of reading a folder. The latest entry is version 1.0.0 at
 * "path". The available list holds 1.17.0 and 1.16.1, newest first, with relative paths.
 */
using Protect.Architecture.Models;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class FirmwareServiceStub : IFirmwareService
{
    /// <inheritdoc/>
    public Firmware GetLatestFirmware()
    {
        return new Firmware(new FirmwareVersion(1, 0, 0), "path");
    }

    /// <inheritdoc/>
    public IReadOnlyList<Firmware> GetAvailableFirmwares()
    {
        return new [] {
            new Firmware(new FirmwareVersion(1, 17, 0), "Resources\\Firmwares\\APEX_1_17_0.app"),
            new Firmware(new FirmwareVersion(1, 16, 1), "Resources\\Firmwares\\APEX_1_16_1.app"),
        };
    }
}
