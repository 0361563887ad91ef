/*
 * Toggles guide instructions either from a stepper view model or from a named GuideInstruction,
 * through two overloads of one method.
 */
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public interface IGuideInstructionsViewModel
{
    void ToggleGuideInstructions(IStepperViewModel stepViewModel);
    void ToggleGuideInstructions(GuideInstruction guideInstruction);
}
