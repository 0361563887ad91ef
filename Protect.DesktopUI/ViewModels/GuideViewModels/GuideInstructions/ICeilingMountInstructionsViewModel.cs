namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The ceiling mount instruction panel shown beside a guide.
/// </summary>
public interface ICeilingMountInstructionsViewModel
{
}
