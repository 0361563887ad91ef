/*
 * Shared string constants for three folder handles and the name of the request header that carries
 * an API key.
 */
namespace Protect.Infrastructure
{
    public static class SharePointApiConstants
    {
        public const string ManualsFolderHandle = "Manuals";
        public const string FirmwareFolderHandle = "Firmware";
        public const string InstallerFolderHandle = "Installer";
        public const string ApiKey = "X-API-KEY";
    }
}
