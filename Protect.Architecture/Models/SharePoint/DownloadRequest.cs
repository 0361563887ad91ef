/*
 * Wraps the file entries to download in a single request object.
 */
using System.Collections.Generic;

namespace Protect.Architecture.Models.SharePoint;

public class DownloadRequest
{
    public IEnumerable<FileUpdate> FilesToDownload { get; set; }
}
