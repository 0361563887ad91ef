/*
 * Contract that holds separate observable collections of error and warning templates, so bound
 * lists update when items are added or removed.
 */
using System.Collections.ObjectModel;
using Protect.DesktopUI.ViewModels.Templates;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public interface IDeviceErrorDialogViewModel
{
    ObservableCollection<DeviceErrorMessageTemplate> Errors { get; set; }
    ObservableCollection<DeviceWarningMessageTemplate> Warnings { get; set; }
}
