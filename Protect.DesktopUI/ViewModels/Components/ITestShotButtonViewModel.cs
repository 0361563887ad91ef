/*
 * Contract for a view model that holds one readable and writable Fired flag.
 */
namespace Protect.DesktopUI.ViewModels.Components;

public interface ITestShotButtonViewModel
{
    bool Fired { get; set; }
}
