/*
 * Loads the reports page markup. Init sets as DataContext a view model that callers can ask to
 * Refresh.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Pages;

public partial class ReportsView : UserControl
{
    public ReportsView()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    public void Init(IReportsViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
