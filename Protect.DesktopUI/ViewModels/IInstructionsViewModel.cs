/*
 * Contract with a single method that loads instruction files, bound by InstructionsView.
 */
namespace Protect.DesktopUI.ViewModels;

public interface IInstructionsViewModel
{
    void LoadInstructionFiles();
}
