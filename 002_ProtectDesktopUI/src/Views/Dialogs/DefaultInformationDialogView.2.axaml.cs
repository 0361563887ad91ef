using Avalonia.Controls;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Dialogs;

public partial class DefaultInformationDialogView : UserControl
{
    public DefaultInformationDialogView()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Init sets the view model as DataContext for the markup's bindings.
    /// </summary>
    public void Init(IDefaultInformationDialogViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
