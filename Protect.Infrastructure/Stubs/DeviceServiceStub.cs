/*
 * Replaces device storage with fixed answers. Listing returns an empty list, and a lookup of any
 * serial number returns a new device built from "12345678". Store and remove do nothing.
 */
using Protect.Architecture.Models;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class DeviceServiceStub : IDeviceService
{
    public Task<IList<Device>> GetDevices()
    {
        return Task.FromResult<IList<Device>>(new List<Device>());
    }

    public Task<Device> GetDevice(string serialNumber)
    {
        var device = new Device("12345678");
        return Task.FromResult(device);
    }

    public Task StoreDevice(Device device)
    {
        return Task.CompletedTask;
    }

    public Task RemoveDevice(Device device)
    {
        return Task.CompletedTask;
    }


    public DateTimeOffset CalculateNextServiceDate(DateTimeOffset from)
    {
        // The next service date is one calendar year after the input, with the input's offset
        // kept.
        return from.AddYears(1);
    }
}
