/*
 * Loads this control's XAML on construction; InitializeComponent(false) skips the load.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.Components;

public class FogAmountTableView : UserControl
{
    public FogAmountTableView()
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
