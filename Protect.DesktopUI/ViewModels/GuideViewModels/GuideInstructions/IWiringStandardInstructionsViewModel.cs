namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The standard wiring instruction panel shown beside a guide.
/// </summary>
public interface IWiringStandardInstructionsViewModel
{
}
