/*
 * Loads the XAML and caches the element named RadiatorCard; when none is found, the field holds
 * null.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Material.Styles;

namespace Protect.DesktopUI.Views.DeviceViews.DeviceReadingViews;

public class RadiatorReadingView : UserControl
{
    internal Card RadiatorCard;

    public RadiatorReadingView()
    {
        InitializeComponent();
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml is true)
        {
            AvaloniaXamlLoader.Load(this);
        }

        RadiatorCard = this.FindControl<Card>("RadiatorCard")!;
    }
}
