/*
 * Contract that exposes a read-only message and title for an information dialog.
 */
namespace Protect.DesktopUI.ViewModels.Dialogs;

public interface IDefaultInformationDialogViewModel
{
    string GetInformationMessage { get; }
    string GetInformationTitle { get; }
}
