/*
 * Device repository that adds no members; all storage behavior comes from BaseRepository over the
 * Device collection.
 */
using LiteDB.Async;
using Protect.Architecture.DataAccess.Repositories;
using Protect.Architecture.Models;

namespace Protect.Infrastructure.DataAccess.Repositories
{
    public class DeviceRepository : BaseRepository<Device>, IDeviceRepository
    {
        public DeviceRepository(ILiteDatabaseAsync db) : base(db)
        {

        }
    }
}
