/*
 * FileUpdate repository that adds no members; all storage behavior comes from BaseRepository over
 * the FileUpdate collection.
 */
using LiteDB.Async;
using Protect.Architecture.DataAccess.Repositories;
using Protect.Architecture.Models.SharePoint;

namespace Protect.Infrastructure.DataAccess.Repositories
{
    public class FileRepository : BaseRepository<FileUpdate>, IFileRepository
    {
        public FileRepository(ILiteDatabaseAsync db) : base(db)
        {
        }
    }
}
