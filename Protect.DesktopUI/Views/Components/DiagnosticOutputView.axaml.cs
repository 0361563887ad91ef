/*
 * Loads the diagnostic output markup. Init sets a view model that groups battery, radiator and
 * fluid readings, so bindings can reach all three through it.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.DeviceViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class DiagnosticOutputView : UserControl
{
    public DiagnosticOutputView()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    public void Init(IDeviceReadingViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
