/*
 * Backs the visibility-test step of the PC installation guide. It exposes the selected device's
 * service mode as a toggle sent through ServiceModeCommand, a localized upper-case label derived
 * from it, a shot configuration summary, and the installer's yes/no answer and free-text comment.
 * Device events re-raise property notifications so the mode and its label follow the device.
 */
using System;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using System.Reactive.Linq;
using ReactiveUI;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.Architecture.Models;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.Extensions;
using Protect.Infrastructure.Commands;
using Protect.DesktopUI.ViewModels.Enums;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
    public class PcGuideVisibilityTestViewModel : StepperViewModel, IPcGuideVisibilityTestViewModel
    {
        #region properties

        public IShotConfigSummaryViewModel ShotConfigSummaryViewModel {  get; }

        /// <summary>
        /// A new GUID per instance, so this step's group name differs from that of any other
        /// instance.
        /// </summary>
        public string TestPerformedGroupName { get; } = Guid.NewGuid().ToString();

        public bool? ServiceMode
        {
            // Null when no device is selected.
            get => deviceViewModel.SelectedDevice?.ServiceMode;
            set
            {
                // A null value or no selected device sends nothing, and the getter keeps reporting
                // the device's own value.
                if (deviceViewModel.SelectedDevice != null && value.HasValue)
                {
                    deviceViewModel.UpdateDevice(new ServiceModeCommand(
                        serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                        serviceMode: value.Value)); 
                }
            }
        }

        /// <summary>
        /// Computed on each read; it has no notification of its own and is refreshed when the
        /// device-event handlers re-raise all properties.
        /// </summary>
        public string ServiceModeText { get
            {
                var baseText = Localizer.Instance["ServiceMode"].ToUpperInvariant();
                // For example, ServiceMode true gives the localized "ServiceMode" text, a space,
                // then the localized "On" text, both upper-cased; null leaves just the base text.
                string? text = this.ServiceMode switch
                {
                    true => Localizer.Instance["On"].ToUpperInvariant(),
                    false => Localizer.Instance["Off"].ToUpperInvariant(),
                    null => null
                };
                if(text is not null)
                {
                    baseText = $"{baseText} {text}";
                }
                return baseText;
            } 
        }

        public YesNoOption? TestPerformed
        {
            get => testPerformed;
            set
            {
                // Unlike the device-backed properties, this value lives in this instance and
                // notifies only when it changes.
                this.RaiseAndSetIfChanged(ref testPerformed, value);
            }

        }

        /// <summary>
        /// Plain auto-property, so setting it raises no change notification.
        /// </summary>
        public string? Comment { get; set; }
        #endregion

        #region private fields

        private readonly IDeviceViewModel deviceViewModel;
        private YesNoOption? testPerformed;

        #endregion

        #region constructor

        public PcGuideVisibilityTestViewModel(IDeviceViewModel deviceViewModel, IShotConfigSummaryViewModel shotConfigSummaryViewModel)
        {
            ShotConfigSummaryViewModel = shotConfigSummaryViewModel;
            this.deviceViewModel = deviceViewModel;
            this.deviceViewModel.DeviceChanged += OnDeviceChanged;
            this.deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        #endregion

        #region private methods

        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        #endregion
    }
}
