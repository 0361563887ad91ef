// Replacement for Material.Avalonia written for this project: Avalonia's Fluent theme with the theme colours on top.
using Avalonia.Themes.Fluent;
using Material.Styles.Themes;

namespace Material.Styles;

/// <summary>
/// App-wide theme for App.axaml (BaseTheme, PrimaryColor, SecondaryColor): Fluent renders the
/// controls, the colours are resources searched before Fluent's own.
/// </summary>
public class MaterialTheme : BundledTheme
{
    public MaterialTheme() => Add(new FluentTheme());
}
