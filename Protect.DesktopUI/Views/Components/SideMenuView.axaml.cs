/*
 * Side menu view that calls its view model's Initialize on each pointer press inside it. Presses
 * that bubble up from child controls count too, unless a child marks them handled. The press
 * handler is subscribed whenever the control joins the visual tree, rather than in the
 * constructor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Input;
using Avalonia.Interactivity;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Views.Components;

public partial class SideMenuView : UserControl
{
    public SideMenuView()
    {
        AvaloniaXamlLoader.Load(this);
        AttachedToVisualTree += SideMenuView_AttachedToVisualTree;
    }

    private void SideMenuView_AttachedToVisualTree(object sender, VisualTreeAttachmentEventArgs e)
    {
        // Attached again after a detach, it keeps one handler.
        this.PointerPressed -= PointerPressedHandler;
        this.PointerPressed += PointerPressedHandler;
    }

    public void Init(ISideMenuViewModel viewModel)
    {
        DataContext = viewModel;
    }

    private void PointerPressedHandler(object sender, PointerPressedEventArgs e)
    {
        if (DataContext is not ISideMenuViewModel viewModel)
            return;
        
        // Presses that arrive before Init, or while DataContext is of another type, return early
        // and never reach Initialize.
        viewModel.Initialize();
    }
}
