using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views;

/// <summary>
/// The application's main window; App resolves it from the container and sets its DataContext to
/// MainWindowViewModel.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
