/*
 * Step view model that collects the company and technician names and allows completion only once
 * both are filled in. Its title depends on GuideType, which the owner sets. Reset clears both
 * names and then refreshes every binding.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    /// <summary>
    /// There are some shared values between certain reports.
    /// This viewmodel handles those values in one reference so they kan be propagated to both reports when shared
    /// </summary>
    public class CompanyInfoGuideViewModel : StepperViewModel, ICompanyInfoGuideViewModel
    {
        private string company;
        private string technician;

        public GuideType? GuideType { get; set; }

        /// <summary>
        /// Both installation guide types share one title. It is null when GuideType is unset or has
        /// any other value.
        /// </summary>
        public string StepTitle => GuideType switch
        {
            Protect.Architecture.Models.Enums.GuideType.InstallationPcMode => Localizer.Instance["InstallationGuideCompanyInfo_Title"],
            Protect.Architecture.Models.Enums.GuideType.InstallationDipSwitchMode => Localizer.Instance["InstallationGuideCompanyInfo_Title"],
            Protect.Architecture.Models.Enums.GuideType.Service => Localizer.Instance["ServiceGuideCompanyInfo_Title"],
            _ => null
        };

        public string Company
        {
            get => company;
            set
            {
                // Each setter rechecks completion after storing its value, so CanCompleteProperty
                // always reflects the latest input.
                this.RaiseAndSetIfChanged(ref company, value);
                CheckCanComplete();
            }
        }

        public string Technician
        {
            get => technician;
            set
            {
                this.RaiseAndSetIfChanged(ref technician, value);
                CheckCanComplete();
            }
        }

        public void CheckCanComplete()
        {
            // True only when both names contain characters that are not whitespace. For example,
            // Company "ACME" and Technician "  " gives false.
            CanCompleteProperty = !string.IsNullOrWhiteSpace(Company) && !string.IsNullOrWhiteSpace(Technician);
        }

        public void Reset()
        {
            // Assigning null through the setters also runs CheckCanComplete, so completion becomes
            // false.
            Technician = null;
            Company = null;
            // Also refreshes computed properties such as StepTitle, which have no notifications of
            // their own.
            this.RaiseAllProperties(GetType());
        }
    }
}
