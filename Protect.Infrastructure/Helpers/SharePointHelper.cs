/*
 * Splits a folder name of the form first:second into its two parts.
 */
using System;

namespace Protect.Infrastructure.Helpers
{
    public static class SharePointHelper
    {
        public static (string, string) ExtractFolderHandle(string folderName)
        {
            if(folderName == null)
            {
                return (null, null);
            }

            var folders = folderName.Split(':');
            // "a" gives ("a", null); "a:b:c" gives ("a", "b"), and anything after the second part
            // is dropped.
            return folders.Length == 1 ? (folders[0], null) : (folders[0], folders[1]);
        }
    }
}
