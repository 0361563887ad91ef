/*
 * Wraps a test shot button for a guide step, reading whether the test was performed straight from
 * the button's Fired flag. Reset clears that flag and the comment before raising notifications.
 */
using Material.Icons;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideTestShotViewModel : StepperViewModel, IServiceGuideTestShotViewModel
    {
        public ServiceGuideTestShotViewModel(ITestShotButtonViewModel testShotButtonViewModel)
        {
            TestShotButtonViewModel = testShotButtonViewModel;
        }

        public ITestShotButtonViewModel TestShotButtonViewModel { get; }

        public string Comment { get; set; }

        /// <summary>
        /// Computed on every read, with no notifying setter of its own.
        /// </summary>
        public bool TestPerformed => TestShotButtonViewModel.Fired;

        public void Reset()
        {
            TestShotButtonViewModel.Fired = false;
            Comment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}
