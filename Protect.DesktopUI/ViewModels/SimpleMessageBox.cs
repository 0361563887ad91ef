using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.ViewModels;

public partial class SimpleMessageBox : Window
{
    /// <summary>
    /// The title goes to the window title; the message is bound from the markup.
    /// </summary>
    public SimpleMessageBox(string title, string message)
    {
        AvaloniaXamlLoader.Load(this);
        Title = title;
        Message = message;
        DataContext = this;
    }

    public string Message { get; }

    /// <summary>
    /// Closes without returning a result to the caller.
    /// </summary>
    private void OKButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        this.Close();
    }
}
