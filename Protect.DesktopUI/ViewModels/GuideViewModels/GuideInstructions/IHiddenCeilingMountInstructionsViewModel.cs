namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The hidden ceiling mount instruction panel shown beside a guide.
/// </summary>
public interface IHiddenCeilingMountInstructionsViewModel
{
}
