/*
 * Wraps a collection of file entries that starts as null, not as an empty collection.
 */
using System.Collections.Generic;

namespace Protect.Architecture.Models.SharePoint;

public class UpdateRequest
{
    public IEnumerable<FileUpdate> FileUpdates { get; set; }
}
