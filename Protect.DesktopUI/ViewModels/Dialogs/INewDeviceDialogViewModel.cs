using System;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public interface INewDeviceDialogViewModel
{
    /// <summary>
    /// Raised once the dialog is closed; the view then clears its text.
    /// </summary>
    event EventHandler StartInstallationEvent;
}
