using Avalonia.Controls;
using Avalonia.Interactivity;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.Views.Pages;

public partial class InstructionsView : UserControl
{
    public InstructionsView()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Init sets the instructions view model as DataContext for its bindings.
    /// </summary>
    public void Init(IInstructionsViewModel viewModel)
    {
        DataContext = viewModel;
    }
}
