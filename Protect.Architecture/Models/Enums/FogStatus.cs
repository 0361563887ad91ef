/*
 * Fog readiness stages, running from TempLow = 0 to Error = 5.
 */
namespace Protect.Architecture.Models.Enums;

public enum FogStatus
{
    TempLow = 0,
    PartlyReady,
    Ready,
    Fog,
    MaintainFog,
    Error
}
