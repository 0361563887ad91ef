namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

/// <summary>
/// The panic wiring instruction panel shown beside a guide.
/// </summary>
public interface IWiringPanicInstructionsViewModel
{
}
