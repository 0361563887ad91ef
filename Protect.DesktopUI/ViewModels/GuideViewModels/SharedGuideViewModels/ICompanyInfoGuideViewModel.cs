using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;

/// <summary>
/// The last step of every guide: installer company and technician for the report.
/// </summary>
public interface ICompanyInfoGuideViewModel : IStepperViewModel
{
    GuideType? GuideType { get; set; }
    string Company { get; }
    string Technician { get; }

    void Reset();
}
