namespace Protect.DesktopUI.ViewModels;

/// <summary>
/// The log tab; its view binds to the implementation.
/// Callers use nothing through this contract beyond the type.
/// </summary>
public interface ILogViewModel
{
}
