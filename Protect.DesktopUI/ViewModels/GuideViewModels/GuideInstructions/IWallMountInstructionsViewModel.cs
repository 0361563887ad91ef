namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The wall mount instruction panel shown beside a guide.
/// </summary>
public interface IWallMountInstructionsViewModel
{
}
