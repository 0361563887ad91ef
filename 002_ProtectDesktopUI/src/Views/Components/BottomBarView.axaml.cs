using Avalonia.Controls;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class BottomBarView : UserControl
{
    public BottomBarView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Init sets the view model as DataContext for the markup's bindings.
    /// </summary>
    public void Init(IBottomBarViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
