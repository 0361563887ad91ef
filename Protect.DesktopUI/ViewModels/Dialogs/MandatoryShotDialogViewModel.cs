/*
 * Adds nothing to ViewModelBase; it serves as its dialog's distinct type.
 */
namespace Protect.DesktopUI.ViewModels.Dialogs;

public class MandatoryShotDialogViewModel : ViewModelBase
{
}
