/*
 * Guide kinds: InstallationPcMode = 0, InstallationDipSwitchMode = 1 and Service = 2.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum GuideType
    {
        InstallationPcMode = 0,
        InstallationDipSwitchMode,
        Service
    }
}
