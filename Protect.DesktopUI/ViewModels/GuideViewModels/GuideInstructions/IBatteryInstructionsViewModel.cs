namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The battery installation instruction panel shown beside a guide.
/// </summary>
public interface IBatteryInstructionsViewModel
{
}
