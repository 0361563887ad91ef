/*
 * Loads the side menu toggle markup. Init supplies the view model that its bindings read Toggled
 * and IsVisible from.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class SideMenuToggleView : UserControl
{
    public SideMenuToggleView()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void Init(ISideMenuToggleViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
