/*
 * Guide step that shows whether the selected device has its fluid container installed. It allows
 * moving on only when the container is installed. It listens to the shared device view model, and
 * on each device change or update it recomputes the gate and re-raises all properties. Most of its
 * properties are computed from the device, so they would not notify the view otherwise.
 */
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;
using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class FluidContainerGuideViewModel : StepperViewModel, IFluidContainerGuideViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private DateTimeOffset? replacementDate;

        public FluidContainerGuideViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        /// <summary>
        /// A missing device or missing fluid data reads as "not installed". The localized word is
        /// lowercased so it fits into the middle of the sentence.
        /// </summary>
        public string FluidContainerStatusDescription =>
            $"{Localizer.Instance["InstallationGuide_FluidContainerStatusDescription"]} " +
            $"{((FluidContainerInstalled ?? false) ? Localizer.Instance["Installed"].ToLowerInvariant() : Localizer.Instance["NotInstalled"].ToLowerInvariant())}";

        /// <summary>
        /// Uses the short date pattern ("d") of the current culture. It is null when no replacement
        /// date is set.
        /// </summary>
        public string ReplacementDeadlineInfo => ReplacementDate.HasValue
            ? string.Format(Localizer.Instance["InstallationGuide_FluidContainerReplacementDate"],
                $"{ReplacementDate.Value:d}")
            : null;

        /// <summary>
        /// The date is shown only when the container is installed and a date exists.
        /// </summary>
        public bool ShowReplacementDate =>
            FluidContainerInstalled is true &&
            ReplacementDate.HasValue;

        /// <summary>
        /// True only when a device is selected and its fluid status is Ok. Missing fluid data
        /// compares as not equal, which gives false.
        /// </summary>
        public bool? FluidContainerInstalled => deviceViewModel.SelectedDevice is not null &&
                                                deviceViewModel.SelectedDevice.DeviceFluid?.FluidStatus ==
                                                FluidStatus.Ok;

        public DateTimeOffset? ReplacementDate
        {
            get => replacementDate;
            set => this.RaiseAndSetIfChanged(ref replacementDate, value);
        }

        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            CheckCanContinue();

            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            CheckCanContinue();

            this.RaiseAllProperties(GetType());
        }

        private void CheckCanContinue()
        {
            // Blocks the Next step until the container reads as installed.
            CanGoNextProperty = FluidContainerInstalled ?? false;
        }
    }
}
