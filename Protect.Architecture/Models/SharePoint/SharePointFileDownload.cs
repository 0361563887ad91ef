/*
 * Holds one downloaded file's name, folder handle, MIME type and contents, in a memory stream that
 * starts empty.
 */
using System.IO;

namespace Protect.Architecture.Models.SharePoint;

public class SharePointFileDownload
{
    public string Name { get; set; }

    public string FolderHandle { get; set; }

    public string MimeType { get; set; }

    public MemoryStream Data { get; set; } = new();
}
