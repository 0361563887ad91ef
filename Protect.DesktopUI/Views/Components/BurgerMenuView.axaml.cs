/*
 * Loads the burger menu markup, takes its view model through Init, and forwards the config
 * profiles button click to that view model.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class BurgerMenuView : UserControl
{
    public BurgerMenuView()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void Init(IBurgerMenuViewModel viewModel)
    {
        DataContext = viewModel;
    }

    private void ConfigProfilesButtonClicked(object? sender, RoutedEventArgs routedEventArgs)
    {
        // The pattern check makes a click a no-op when DataContext is not an IBurgerMenuViewModel,
        // for example before Init.
        if (DataContext is IBurgerMenuViewModel viewModel) viewModel.ToggleConfigProfilesVisibility();
    }
}
