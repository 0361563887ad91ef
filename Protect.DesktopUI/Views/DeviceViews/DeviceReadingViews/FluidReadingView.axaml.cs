/*
 * Loads the paired XAML markup when constructed; InitializeComponent(false) skips loading it.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.DeviceViews.DeviceReadingViews;

public class FluidReadingView : UserControl
{
    public FluidReadingView()
    {
        InitializeComponent();
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml is true)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
