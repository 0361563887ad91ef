/*
 * Reads the fileUpdates JSON array into file entries; if the key is absent, the collection stays
 * null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Protect.Architecture.Models.SharePoint;

public class UpdateResponse
{
    [JsonPropertyName("fileUpdates")]
    public IEnumerable<FileUpdate> FileUpdates { get; set; }
}
