/*
 * Declares building a Device from config, machine data and status records, and merging one Device
 * into another.
 */
using Protect.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models;

namespace Protect.Infrastructure.Mappers
{
    public interface IDeviceMapper
    {
        Device Map(DataConfig config, MachineData data, DataStatus status);
        Device MergeDevices(Device source, Device destination);
    }
}
