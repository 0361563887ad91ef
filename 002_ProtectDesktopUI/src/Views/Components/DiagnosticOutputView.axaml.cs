using Avalonia.Controls;
using Protect.DesktopUI.ViewModels.DeviceViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class DiagnosticOutputView : UserControl
{
    public DiagnosticOutputView()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Init binds the battery, radiator and fluid readings through this view model.
    /// </summary>
    public void Init(IDeviceReadingViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
