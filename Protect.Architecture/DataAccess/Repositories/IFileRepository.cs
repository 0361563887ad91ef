using Protect.Architecture.Models.SharePoint;

namespace Protect.Architecture.DataAccess.Repositories;

/// <summary>
/// Stored metadata of the files fetched from the proxy API.
/// </summary>
public interface IFileRepository : IBaseRepository<FileUpdate>
{
}
