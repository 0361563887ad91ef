/*
 * Loads the DIP switch overview markup. Init binds it to a view model whose nullable DipSwitchView
 * selection the markup can read and set.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;

namespace Protect.DesktopUI.Views.Pages;

public partial class DipSwitchOverviewView : UserControl
{
    public DipSwitchOverviewView()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    public void Init(IDipSwitchOverviewViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
