// Replacement for Material.Avalonia written for this project: the light and dark base themes.
using Avalonia.Styling;

namespace Material.Styles.Themes.Base;

public enum BaseThemeMode { Light, Dark }

public interface IBaseTheme
{
    ThemeVariant Variant { get; }
}

public class MaterialDesignLightTheme : IBaseTheme
{
    public ThemeVariant Variant => ThemeVariant.Light;
}

public class MaterialDesignDarkTheme : IBaseTheme
{
    public ThemeVariant Variant => ThemeVariant.Dark;
}
