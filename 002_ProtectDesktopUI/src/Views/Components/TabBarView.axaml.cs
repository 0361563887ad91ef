using Avalonia.Controls;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class TabBarView : UserControl
{
    public TabBarView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Init sets the view model as DataContext for the markup's bindings.
    /// </summary>
    public void Init(ITabBarViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
