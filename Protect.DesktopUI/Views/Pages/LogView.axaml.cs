using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.Pages;

/// <summary>
/// The log tab; its DataContext is the LogViewModel.
/// </summary>
public partial class LogView : UserControl
{
    public LogView()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
