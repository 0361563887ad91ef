/*
 * Dialog view whose DataContext is the guide instructions view model, set through Init, so its
 * markup binds to that view model's members.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

namespace Protect.DesktopUI.Views.Guide.Dialogs;

public partial class InformationDialogView : UserControl
{
    public InformationDialogView()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    public void Init(IGuideInstructionsViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
