/*
 * Loads this control's XAML; the constructor uses the private overload, which C# prefers over the
 * optional-argument one.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.DeviceViews;

public class DeviceStatusView : UserControl
{
    public DeviceStatusView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml is true)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
