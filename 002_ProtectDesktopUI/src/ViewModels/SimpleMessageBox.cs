using Avalonia.Controls;

namespace Protect.DesktopUI.ViewModels;

public partial class SimpleMessageBox : Window
{
    /// <summary>
    /// Closes without returning a result to the caller.
    /// </summary>
    private void OKButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        this.Close();
    }
}
