/*
 * Decides which single instruction panel appears beside the guide and exposes the child view
 * models those panels bind to. One nullable selection is held. Each Visible flag compares it with
 * one enum value, so at most one flag is true, and all are false while it is null. The selection
 * is set either from the current stepper step, matched by its interface type, or directly from an
 * enum value. Every change raises notification for all properties so the bound panels refresh
 * together.
 */
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class GuideInstructionsViewModel : ViewModelBase, IGuideInstructionsViewModel
{
    /// <summary>
    /// The current panel selection; null hides every instruction panel.
    /// </summary>
    private GuideInstruction? guideInstructionViews;

    public GuideInstructionsViewModel(IFluidContainerInstructionsViewModel fluidContainerInstructionsViewModel, IBatteryInstructionsViewModel batteryInstructionsViewModel, IWallMountInstructionsViewModel wallMountInstructionsViewModel, ICeilingMountInstructionsViewModel ceilingMountInstructionsViewModel, IHiddenCeilingMountInstructionsViewModel hiddenCeilingMountInstructionsViewModel, IWiringStandardInstructionsViewModel wiringStandardInstructionsViewModel, IWiringPanicInstructionsViewModel wiringPanicInstructionsViewModel)
    {
        FluidContainerInstructionsViewModel = fluidContainerInstructionsViewModel;
        BatteryInstructionsViewModel = batteryInstructionsViewModel;
        WallMountInstructionsViewModel = wallMountInstructionsViewModel;
        CeilingMountInstructionsViewModel = ceilingMountInstructionsViewModel;
        HiddenCeilingMountInstructionsViewModel = hiddenCeilingMountInstructionsViewModel;
        WiringStandardInstructionsViewModel = wiringStandardInstructionsViewModel;
        WiringPanicInstructionsViewModel = wiringPanicInstructionsViewModel;
    }

    /// <summary>
    /// Protected, so only the toggle methods here or a subclass change the selection.
    /// </summary>
    protected GuideInstruction? GuideInstructionViews
    {
        get => guideInstructionViews;
        set
        {
            guideInstructionViews = value;
            // Raises change notification for every property of the runtime type. This is how the
            // computed Visible flags, which have no setters, reach the view. It fires even when
            // the new value equals the old one.
            this.RaiseAllProperties(GetType());
        }
    }

    public IFluidContainerInstructionsViewModel FluidContainerInstructionsViewModel { get; }

    public IBatteryInstructionsViewModel BatteryInstructionsViewModel { get; }

    public IWallMountInstructionsViewModel WallMountInstructionsViewModel { get; }

    public ICeilingMountInstructionsViewModel CeilingMountInstructionsViewModel { get; }

    public IHiddenCeilingMountInstructionsViewModel HiddenCeilingMountInstructionsViewModel { get; }

    public IWiringStandardInstructionsViewModel WiringStandardInstructionsViewModel { get; }

    public IWiringPanicInstructionsViewModel WiringPanicInstructionsViewModel { get; }

    public bool ServiceModeInstructionsVisible => GuideInstructionViews == GuideInstruction.ServiceModeInstructions;

    public bool FluidInstructionsVisible => GuideInstructionViews == GuideInstruction.FluidContainerInstructions;

    public bool BatteryInstructionsVisible => GuideInstructionViews == GuideInstruction.BatteryInstructions;

    public bool ExternalTamperInstructionsVisible => GuideInstructionViews == GuideInstruction.ExternalTamperInstructions;

    public bool InternalTamperInstructionsVisible => GuideInstructionViews == GuideInstruction.InternalTamperInstructions;

    public bool CeilingMountInstructionsVisible => GuideInstructionViews == GuideInstruction.CeilingMountInstructions;

    public bool HiddenCeilingMountInstructionsVisible => GuideInstructionViews == GuideInstruction.HiddenCeilingMountInstructions;

    public bool WallMountInstructionsVisible => GuideInstructionViews == GuideInstruction.WallMountInstructions;

    public bool WiringStandardInstructionsVisible => GuideInstructionViews == GuideInstruction.WiringStandardInstructions;

    public bool WiringPanicInstructionsVisible => GuideInstructionViews == GuideInstruction.WiringPanicInstructions;

    /// <summary>
    /// Maps a step view model to its panel by pattern matching on interfaces. Cases are tried from
    /// top to bottom, so a step that implements several of these interfaces gets the first matching
    /// panel. Only five panels are reachable this way; the ceiling, wall and wiring panels are
    /// selected only through the enum overload.
    /// </summary>
    public void ToggleGuideInstructions(IStepperViewModel stepViewModel)
    {
        switch (stepViewModel)
        {
            case IServiceModeGuideViewModel _:
                GuideInstructionViews = GuideInstruction.ServiceModeInstructions;
                break;
            case IFluidContainerGuideViewModel _:
                GuideInstructionViews = GuideInstruction.FluidContainerInstructions;
                break;
            case IInstallBatteryGuideViewModel _:
                GuideInstructionViews = GuideInstruction.BatteryInstructions;
                break;
            case IPcGuideExternalTamperViewModel _:
                GuideInstructionViews = GuideInstruction.ExternalTamperInstructions;
                break;
            case IPcGuideInternalTamperViewModel _:
                GuideInstructionViews = GuideInstruction.InternalTamperInstructions;
                break;
            // Any other step, including a null argument, clears the selection and hides all
            // panels.
            default:
                GuideInstructionViews = null;
                break;
        }
    }

    /// <summary>
    /// Sets the selection directly, which reaches panels that no step type maps to.
    /// </summary>
    public void ToggleGuideInstructions(GuideInstruction guideInstruction)
    {
        GuideInstructionViews = guideInstruction;
    }
}
