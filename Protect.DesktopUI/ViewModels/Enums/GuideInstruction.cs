/*
 * Ten instruction topics that IGuideInstructionsViewModel can toggle directly, covering service
 * mode, fluid, battery, tamper, mounting and wiring.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum GuideInstruction
{
    ServiceModeInstructions,
    FluidContainerInstructions,
    BatteryInstructions,
    ExternalTamperInstructions,
    InternalTamperInstructions,
    CeilingMountInstructions,
    HiddenCeilingMountInstructions,
    WallMountInstructions,
    WiringStandardInstructions,
    WiringPanicInstructions
}
