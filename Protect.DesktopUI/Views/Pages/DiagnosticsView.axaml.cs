using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.Pages;

/// <summary>
/// The diagnostics tab; its DataContext is the DiagnosticsViewModel.
/// </summary>
public partial class DiagnosticsView : UserControl
{
    public DiagnosticsView()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
