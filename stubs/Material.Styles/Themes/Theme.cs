// Replacement for Material.Avalonia written for this project: theme colours applied over Avalonia's Fluent theme.
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Styles.Themes.Base;

namespace Material.Styles.Themes;

public interface ITheme
{
    ThemeVariant Variant { get; }
    Color PrimaryColor { get; }
    Color SecondaryColor { get; }
}

public class Theme : ITheme
{
    public ThemeVariant Variant { get; init; } = ThemeVariant.Light;
    public Color PrimaryColor { get; init; }
    public Color SecondaryColor { get; init; }

    public static Theme Create(IBaseTheme baseTheme, Color primary, Color secondary) =>
        new() { Variant = baseTheme.Variant, PrimaryColor = primary, SecondaryColor = secondary };
}

/// <summary>
/// Styles that hold the theme colours as resources: the primary colour becomes Fluent's accent
/// colour and the base theme the application's theme variant. Each property set applies again.
/// </summary>
public class BundledTheme : Avalonia.Styling.Styles
{
    private BaseThemeMode baseTheme = BaseThemeMode.Light;
    private Color primaryColor = Colors.DodgerBlue;
    private Color secondaryColor = Colors.LightSkyBlue;

    public BundledTheme() => Apply();

    public BaseThemeMode BaseTheme { get => baseTheme; set { baseTheme = value; Apply(); } }
    public Color PrimaryColor { get => primaryColor; set { primaryColor = value; Apply(); } }
    public Color SecondaryColor { get => secondaryColor; set { secondaryColor = value; Apply(); } }

    private void Apply()
    {
        IBaseTheme basis = baseTheme == BaseThemeMode.Dark ? new MaterialDesignDarkTheme() : new MaterialDesignLightTheme();
        ApplyTheme(Theme.Create(basis, primaryColor, secondaryColor));
    }

    protected virtual void ApplyTheme(ITheme theme)
    {
        Resources["SystemAccentColor"] = theme.PrimaryColor;
        Resources["MaterialPrimaryColor"] = theme.PrimaryColor;
        Resources["MaterialSecondaryColor"] = theme.SecondaryColor;
        Resources["MaterialPrimaryBrush"] = new SolidColorBrush(theme.PrimaryColor);
        Resources["MaterialSecondaryBrush"] = new SolidColorBrush(theme.SecondaryColor);
        if (Application.Current != null)
            Application.Current.RequestedThemeVariant = theme.Variant;
    }
}
