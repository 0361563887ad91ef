using Avalonia.Controls;
using Avalonia.Interactivity;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class BurgerMenuView : UserControl
{
    public BurgerMenuView()
    {
        InitializeComponent();
    }

    public void Init(IBurgerMenuViewModel viewModel)
    {
        DataContext = viewModel;
    }

    /// <summary>
    /// Does nothing unless DataContext is an IBurgerMenuViewModel, so clicks before Init are
    /// ignored.
    /// </summary>
    private void DeviceSelectButtonClicked(object? sender, RoutedEventArgs routedEventArgs)
    {
        if (DataContext is IBurgerMenuViewModel viewModel) viewModel.ToggleConfigProfilesVisibility();
    }
}
