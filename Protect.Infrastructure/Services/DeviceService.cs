/*
 * Wraps a device repository keyed by serial number, so callers can list, fetch, upsert and delete
 * devices without touching storage themselves. Each method awaits exactly one repository call and
 * passes its result on.
 */
using Protect.Architecture.DataAccess.Repositories;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Services;

public class DeviceService : IDeviceService
{
    private readonly IDeviceRepository deviceRepository;

    public DeviceService(
        IDeviceRepository deviceRepository)
    {
        this.deviceRepository = deviceRepository;
    }

    public async Task<IList<Device>> GetDevices()
    {
        // Turns the repository's sequence into a new list, so the caller gets an indexable
        // collection.
        return (await deviceRepository.AllAsync()).ToList();
    }

    public async Task<Device> GetDevice(string serialNumber)
    {
        return await deviceRepository.FindByIdAsync(serialNumber);
    }

    public async Task StoreDevice(Device device)
    {
        // The serial number is passed as the key, so a stored record and a later GetDevice lookup
        // share the same identity.
        await deviceRepository.UpsertAsync(device, device.SerialNumber);
    }

    public async Task RemoveDevice(Device device)
    {
        await deviceRepository.DeleteAsync(device.SerialNumber);
    }
}
