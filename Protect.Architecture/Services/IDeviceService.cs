/*
 * Async store for Device records: list all, look one up by serial number, store and remove.
 */
using Protect.Architecture.Models;

namespace Protect.Architecture.Services;

public interface IDeviceService
{
    Task<IList<Device>> GetDevices();
    Task<Device?> GetDevice(string serialNumber);
    Task StoreDevice(Device device);
    Task RemoveDevice(Device device);
}
