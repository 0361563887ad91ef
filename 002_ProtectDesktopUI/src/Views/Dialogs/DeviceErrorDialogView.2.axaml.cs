using Avalonia.Controls;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Dialogs;

public partial class DeviceErrorDialogView : UserControl
{
    public DeviceErrorDialogView()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Init binds the error and warning lists through this view model.
    /// </summary>
    public void Init(IDeviceErrorDialogViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
