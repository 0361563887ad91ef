namespace Protect.DesktopUI.ViewModels.Interfaces;

/// <summary>
/// A step whose entries are cleared when its guide starts again.
/// </summary>
public interface IResetModel
{
    void Reset();
}
