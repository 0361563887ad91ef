using Protect.Architecture.Models;

namespace Protect.Architecture.DataAccess.Repositories;

/// <summary>
/// Stored devices, keyed by serial number.
/// </summary>
public interface IDeviceRepository : IBaseRepository<Device>
{
}
