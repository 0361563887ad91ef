/*
 * Exposes the inner inspection step of the service guide as five yes/no checks, each paired with a
 * comment string: overall function, wires, cables, connectors and cleanliness.
 */
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;

/// <summary>
/// The inner inspection step of the service guide.
/// </summary>
public interface IServiceGuideInnerInspectionViewModel : IStepperViewModel
{
    YesNoOption? OverallOk { get; }
    string OverallFunctionalityComment { get; }
    YesNoOption? WiresConnected { get; }
    string WiresComment { get; }
    YesNoOption? CablesOk { get; }
    string CablesComment { get; }
    YesNoOption? ConnectorsOk { get; }
    string ConnectorsComment { get; }
    YesNoOption? Clean { get; }
    /// <summary>
    /// The comment paired with Clean.
    /// </summary>
    string CannonDirtyComment { get; }

    void Reset();
}
