/*
 * Loads the configuration page markup. With no Init, its DataContext must be set by its creator or
 * inherited from a parent.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Pages;

public partial class ConfigurationView : UserControl
{
    public ConfigurationView()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
