// Replacement for Material.Avalonia written for this project: control types the app's styles name in selectors.
using Avalonia.Controls;

namespace Material.Styles;

/// <summary>The underline of a Material text box. Fluent's TextBox template has none, so styles aimed at it match nothing.</summary>
public class MaterialUnderline : Control
{
}

/// <summary>A round action button; drawn as a Fluent button.</summary>
public class FloatingButton : Button
{
    protected override Type StyleKeyOverride => typeof(Button);
}
