/*
 * Loads the tab bar markup. Init binds it to a view model that exposes visibility and navigation
 * calls.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class TabBarView : UserControl
{
    public TabBarView()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void Init(ITabBarViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
