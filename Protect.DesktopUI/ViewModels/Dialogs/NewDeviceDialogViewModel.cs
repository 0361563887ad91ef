/*
 * Closes the host dialog first and then raises StartInstallationEvent, so subscribers start
 * installation only after the dialog is gone. With no subscribers, only the close happens.
 */
using DialogHost = DialogHostAvalonia;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public class NewDeviceDialogViewModel : ViewModelBase, INewDeviceDialogViewModel
{
    public event EventHandler? StartInstallationEvent;

    public void GoToInstallationGuide()
    {
        DialogHost.DialogHost.Close(null!);
        StartInstallationEvent?.Invoke(this, EventArgs.Empty);
    }
}
