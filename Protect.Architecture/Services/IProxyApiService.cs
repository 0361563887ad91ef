/*
 * Update flow in three typed steps: file metadata feeds CheckForUpdates, whose nullable response
 * feeds DownloadUpdatedFiles.
 */
using Protect.Architecture.Models.SharePoint;

namespace Protect.Architecture.Services;

public interface IProxyApiService
{
    Task<IEnumerable<FileUpdate>> GetAllFileMetaData();
    Task<UpdateResponse?> CheckForUpdates(IEnumerable<FileUpdate> files);
    Task DownloadUpdatedFiles(UpdateResponse? response);
}
