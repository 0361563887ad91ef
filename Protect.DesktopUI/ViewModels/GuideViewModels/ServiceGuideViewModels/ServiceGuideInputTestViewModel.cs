/*
 * Holds an input-test step made of a nullable yes/no answer on whether the test was performed, a
 * comment, and a shot configuration summary passed in through the constructor. Reset clears the
 * answer and the comment but keeps the summary reference in place.
 */
using System;
using Material.Icons;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideInputTestViewModel : StepperViewModel, IServiceGuideInputTestViewModel
    {
        private YesNoOption? testPerformed;
        
        public ServiceGuideInputTestViewModel(IShotConfigSummaryViewModel shotConfigSummaryViewModel)
        {
            ShotConfigSummaryViewModel = shotConfigSummaryViewModel;
        }
        
        public IShotConfigSummaryViewModel ShotConfigSummaryViewModel { get; }
        
        public YesNoOption? TestPerformed
        {
            get => testPerformed;
            set => this.RaiseAndSetIfChanged(ref testPerformed, value);
        }
        
        public string Comment { get; set; }
        
        /// <summary>
        /// A new GUID string is made once for each instance and stays fixed for that instance's
        /// lifetime.
        /// </summary>
        public string InputTestPerformedGroupName { get; } = Guid.NewGuid().ToString();

        public void Reset()
        {
            // Null is the unanswered state, which is distinct from either option.
            TestPerformed = null;
            Comment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}
