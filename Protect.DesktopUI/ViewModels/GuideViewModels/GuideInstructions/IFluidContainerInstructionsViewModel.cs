namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The fluid container instruction panel shown beside a guide.
/// </summary>
public interface IFluidContainerInstructionsViewModel
{
}
