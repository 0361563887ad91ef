/*
 * Loads the instructions page markup. Init sets as DataContext the view model whose
 * LoadInstructionFiles method loads the instruction files.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.Views.Pages;

public partial class InstructionsView : UserControl
{
    public InstructionsView()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    public void Init(IInstructionsViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
