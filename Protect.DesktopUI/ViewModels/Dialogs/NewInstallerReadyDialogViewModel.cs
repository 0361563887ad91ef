/*
 * Has no members beyond ViewModelBase; it only gives its dialog a type.
 */
namespace Protect.DesktopUI.ViewModels.Dialogs;

public class NewInstallerReadyDialogViewModel : ViewModelBase
{
}
