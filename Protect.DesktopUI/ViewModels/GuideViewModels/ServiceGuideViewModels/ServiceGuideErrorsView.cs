/*
 * Pairs a device errors view model with a free-text comment for a service-guide step, and Reset
 * clears the comment before raising all properties of the runtime type.
 */
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideErrorsView : StepperViewModel, IServiceGuideErrorsView
    {
        public ServiceGuideErrorsView(IDeviceErrorsViewModel deviceErrorsViewModel)
        {
            DeviceErrorsViewModel = deviceErrorsViewModel;
        }

        public IDeviceErrorsViewModel DeviceErrorsViewModel { get; }
        /// <summary>
        /// Plain auto-property with no change notification of its own.
        /// </summary>
        public string Comment { get; set; }

        public void Reset()
        {
            Comment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}
