// Replacement for Material.Avalonia written for this project: the attached properties the app's styles set.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Material.Styles.Assists;

public enum ShadowDepth { Depth0, Depth1, Depth2, Depth3, Depth4, Depth5 }

/// <summary>Shadow under a Card (Depth0: none).</summary>
public static class ShadowAssist
{
    public static readonly AttachedProperty<ShadowDepth> ShadowDepthProperty =
        AvaloniaProperty.RegisterAttached<Control, ShadowDepth>("ShadowDepth", typeof(ShadowAssist));

    public static ShadowDepth GetShadowDepth(AvaloniaObject element) => element.GetValue(ShadowDepthProperty);
    public static void SetShadowDepth(AvaloniaObject element, ShadowDepth value) => element.SetValue(ShadowDepthProperty, value);
}

/// <summary>Track colours of a ToggleSwitch, handed to Fluent's ToggleSwitchFillOff / ToggleSwitchFillOn.</summary>
public static class ToggleSwitchAssist
{
    public static readonly AttachedProperty<IBrush?> SwitchTrackOffBackgroundProperty =
        AvaloniaProperty.RegisterAttached<Control, IBrush?>("SwitchTrackOffBackground", typeof(ToggleSwitchAssist));

    public static readonly AttachedProperty<IBrush?> SwitchTrackOnBackgroundProperty =
        AvaloniaProperty.RegisterAttached<Control, IBrush?>("SwitchTrackOnBackground", typeof(ToggleSwitchAssist));

    static ToggleSwitchAssist()
    {
        SwitchTrackOffBackgroundProperty.Changed.AddClassHandler<Control>((c, e) => SetResource(c, "ToggleSwitchFillOff", e.NewValue));
        SwitchTrackOnBackgroundProperty.Changed.AddClassHandler<Control>((c, e) => SetResource(c, "ToggleSwitchFillOn", e.NewValue));
    }

    public static IBrush? GetSwitchTrackOffBackground(AvaloniaObject element) => element.GetValue(SwitchTrackOffBackgroundProperty);
    public static void SetSwitchTrackOffBackground(AvaloniaObject element, IBrush? value) => element.SetValue(SwitchTrackOffBackgroundProperty, value);
    public static IBrush? GetSwitchTrackOnBackground(AvaloniaObject element) => element.GetValue(SwitchTrackOnBackgroundProperty);
    public static void SetSwitchTrackOnBackground(AvaloniaObject element, IBrush? value) => element.SetValue(SwitchTrackOnBackgroundProperty, value);

    // The Fluent templates look these keys up from the control upwards, so a value on the control wins.
    internal static void SetResource(Control control, string key, object? value)
    {
        if (value == null)
            control.Resources.Remove(key);
        else
            control.Resources[key] = value;
    }
}

/// <summary>
/// Tab header look of a TabControl. The brushes are handed to Fluent's TabItem header resources;
/// alignment and inactive opacity are kept for styles to read.
/// </summary>
public static class TabControlAssist
{
    public static readonly AttachedProperty<HorizontalAlignment> TabHeaderHorizontalAlignmentProperty =
        AvaloniaProperty.RegisterAttached<Control, HorizontalAlignment>("TabHeaderHorizontalAlignment", typeof(TabControlAssist), HorizontalAlignment.Left);

    public static readonly AttachedProperty<IBrush?> TabHeaderHighlightBrushProperty =
        AvaloniaProperty.RegisterAttached<Control, IBrush?>("TabHeaderHighlightBrush", typeof(TabControlAssist));

    public static readonly AttachedProperty<IBrush?> TabHeaderForegroundProperty =
        AvaloniaProperty.RegisterAttached<Control, IBrush?>("TabHeaderForeground", typeof(TabControlAssist));

    public static readonly AttachedProperty<IBrush?> TabHeaderInactiveBrushProperty =
        AvaloniaProperty.RegisterAttached<Control, IBrush?>("TabHeaderInactiveBrush", typeof(TabControlAssist));

    public static readonly AttachedProperty<double> TabHeaderInactiveOpacityProperty =
        AvaloniaProperty.RegisterAttached<Control, double>("TabHeaderInactiveOpacity", typeof(TabControlAssist));

    static TabControlAssist()
    {
        TabHeaderHighlightBrushProperty.Changed.AddClassHandler<Control>((c, e) => ToggleSwitchAssist.SetResource(c, "TabItemHeaderSelectedPipeFill", e.NewValue));
        TabHeaderForegroundProperty.Changed.AddClassHandler<Control>((c, e) => ToggleSwitchAssist.SetResource(c, "TabItemHeaderForegroundSelected", e.NewValue));
        TabHeaderInactiveBrushProperty.Changed.AddClassHandler<Control>((c, e) => ToggleSwitchAssist.SetResource(c, "TabItemHeaderForegroundUnselected", e.NewValue));
    }

    public static HorizontalAlignment GetTabHeaderHorizontalAlignment(AvaloniaObject element) => element.GetValue(TabHeaderHorizontalAlignmentProperty);
    public static void SetTabHeaderHorizontalAlignment(AvaloniaObject element, HorizontalAlignment value) => element.SetValue(TabHeaderHorizontalAlignmentProperty, value);
    public static IBrush? GetTabHeaderHighlightBrush(AvaloniaObject element) => element.GetValue(TabHeaderHighlightBrushProperty);
    public static void SetTabHeaderHighlightBrush(AvaloniaObject element, IBrush? value) => element.SetValue(TabHeaderHighlightBrushProperty, value);
    public static IBrush? GetTabHeaderForeground(AvaloniaObject element) => element.GetValue(TabHeaderForegroundProperty);
    public static void SetTabHeaderForeground(AvaloniaObject element, IBrush? value) => element.SetValue(TabHeaderForegroundProperty, value);
    public static IBrush? GetTabHeaderInactiveBrush(AvaloniaObject element) => element.GetValue(TabHeaderInactiveBrushProperty);
    public static void SetTabHeaderInactiveBrush(AvaloniaObject element, IBrush? value) => element.SetValue(TabHeaderInactiveBrushProperty, value);
    public static double GetTabHeaderInactiveOpacity(AvaloniaObject element) => element.GetValue(TabHeaderInactiveOpacityProperty);
    public static void SetTabHeaderInactiveOpacity(AvaloniaObject element, double value) => element.SetValue(TabHeaderInactiveOpacityProperty, value);
}
