/*
 * Supplies a Material light theme built from fixed colors, and exposes those colors and matching
 * fully opaque brushes as static members.
 */
namespace Protect.DesktopUI;

using Avalonia.Media;
using Material.Styles.Themes;
using Material.Styles.Themes.Base;

public class AppTheme : BundledTheme
{
    public static readonly Color Primary = Color.FromRgb(255, 255, 255);
    public static readonly Color Secondary = Color.FromRgb(178, 211, 233);
    public static readonly Color Accent = Color.FromRgb(129, 129, 130);

    public static readonly IBrush PrimaryBrush = new SolidColorBrush(Primary, 1.0);
    public static readonly IBrush SecondaryBrush = new SolidColorBrush(Secondary, 1.0);
    public static readonly IBrush AccentBrush = new SolidColorBrush(Accent, 1.0);

    protected override void ApplyTheme(ITheme theme)
    {
        // The passed-in theme is not used: each call builds a light Material theme from Primary
        // and Secondary and hands that to the base class.
        var customTheme = Theme.Create(new MaterialDesignLightTheme(), Primary, Secondary);
        base.ApplyTheme(customTheme);
    }
}
