using System;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public interface INewDeviceDialogViewModel
{
    /// <summary>
    /// Raise this with the Button as sender, because the view casts it.
    /// </summary>
    event EventHandler StartInstallationEvent;
}
