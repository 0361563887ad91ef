/*
 * Describes one remote file entry, and its System.Text.Json attributes map each property to a
 * camel-case JSON name such as fileId.
 */
using System;
using System.Text.Json.Serialization;

namespace Protect.Architecture.Models.SharePoint;

public class FileUpdate
{
    [JsonPropertyName("fileId")]
    public string FileId { get; set; }

    [JsonPropertyName("fileName")]
    public string FileName { get; set; }
    
    [JsonPropertyName("parentFolderName")]
    public string ParentFolderName { get; set; }
    /// <summary>
    /// As a DateTimeOffset, the JSON value must be a date string that System.Text.Json can parse,
    /// or deserialization fails.
    /// </summary>
    [JsonPropertyName("lastUpdated")]
    public DateTimeOffset LastUpdated { get; set; }

    [JsonPropertyName("mimeType")]
    public string MimeType { get; set; }

    /// <summary>
    /// The JSON key keeps URL in capitals.
    /// </summary>
    [JsonPropertyName("downloadURL")]
    public string DownloadURL { get; set; }
}
