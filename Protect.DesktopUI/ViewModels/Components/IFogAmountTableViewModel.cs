namespace Protect.DesktopUI.ViewModels.Components;

/// <summary>
/// The fog amount table shared by the DIP switch summary and the DIP guide.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface IFogAmountTableViewModel
{
}
