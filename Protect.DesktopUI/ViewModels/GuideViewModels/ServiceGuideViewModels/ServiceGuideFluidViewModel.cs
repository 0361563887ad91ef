/*
 * Collects three yes/no answers, each with a comment, for a fluid check step of the service guide,
 * next to a fluid reading view model. Device change and update events from the injected device
 * view model re-raise every property. Reset returns all six values to null before one final raise.
 */
using Protect.DesktopUI.Extensions;
using System;
using ReactiveUI;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.StepperViewModels;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideFluidViewModel : StepperViewModel, IServiceGuideFluidViewModel
    {
        public ServiceGuideFluidViewModel(IDeviceViewModel deviceViewModel,
            IFluidReadingViewModel fluidReadingViewModel)
        {
            FluidReadingViewModel = fluidReadingViewModel;

            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
        }

        public IFluidReadingViewModel FluidReadingViewModel { get; }

        /// <summary>
        /// Each group name is a fresh GUID string made once per instance, so the three groups
        /// differ from one another and from those of other instances.
        /// </summary>
        public string FluidLeakGroupName { get; } = Guid.NewGuid().ToString();
        public string FluidLevelGroupName { get; } = Guid.NewGuid().ToString();
        public string ContainerChangedGroupName { get; } = Guid.NewGuid().ToString();

        private YesNoOption? fluidLevelOk;
        /// <summary>
        /// RaiseAndSetIfChanged stores the value and notifies only when it differs, so setting the
        /// same option twice raises once.
        /// </summary>
        public YesNoOption? FluidLevelOk
        {
            get => fluidLevelOk;
            set => this.RaiseAndSetIfChanged(ref fluidLevelOk, value);
        }
        /// <summary>
        /// The comment properties are plain auto-properties and raise nothing when set.
        /// </summary>
        public string FluidLevelComment { get; set; }

        private YesNoOption? fluidLeakOk;
        public YesNoOption? FluidLeakOk
        {
            get => fluidLeakOk;
            set => this.RaiseAndSetIfChanged(ref fluidLeakOk, value);
        }
        public string FluidLeakComment { get; set; }

        private YesNoOption? containerChanged;
        public YesNoOption? ContainerChanged
        {
            get => containerChanged;
            set => this.RaiseAndSetIfChanged(ref containerChanged, value);
        }
        public string ContainerChangedComment { get; set; }

        private void OnDeviceChanged(object sender, Architecture.EventArgs.DeviceEventArgs e) => this.RaiseAllProperties(GetType());
        private void OnDeviceUpdated(object sender, Architecture.EventArgs.DeviceEventArgs e) => this.RaiseAllProperties(GetType());

        /// <summary>
        /// The comment strings raise nothing on assignment, which is why RaiseAllProperties follows
        /// the six resets.
        /// </summary>
        public void Reset()
        {
            FluidLevelOk = null;
            FluidLevelComment = null;
            FluidLeakOk = null;
            FluidLeakComment = null;
            ContainerChanged = null;
            ContainerChangedComment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}
