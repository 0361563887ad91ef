/*
 * One row of the shot status display, chosen by shotIndex: 0 is the mandatory shot, 1 and 2 the
 * first and second optional shots. Each getter reads the selected device on demand. When the
 * device configuration has PcMode false, index 2 and above show as not available, with blank
 * triggered state and time. When PcMode is true, or unknown because no device or configuration
 * exists, every index goes to its switch. Index 3 is only handled by TriggerChanged; Shot, Type
 * and Triggered return null for it.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using System;
using System.Linq;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class ShotTypeTemplate : DeviceEventsViewModelBase
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly int shotIndex;

        public ShotTypeTemplate(IDeviceViewModel deviceViewModel, int shotIndex) : base(typeof(ShotTypeTemplate), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.shotIndex = shotIndex;
        }

        public string? Shot
        {
            get
            {
                return shotIndex switch
                {
                    0 => Localizer.Instance["Mandatory"],
                    1 => Localizer.Instance["Optional"] + " 1",
                    2 => Localizer.Instance["Optional"] + " 2",
                    _ => null
                };
            }
        }

        public string? Type
        {
            get
            {
                var pcMode = deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode;

                // Example: PcMode false and shotIndex 2 gives the not-available text, while
                // shotIndex 1 still shows its type; a null PcMode falls through.
                if (pcMode.HasValue && !pcMode.Value && shotIndex > 1)
                {
                    return Localizer.Instance["NotAvailableShort"];
                }

                return shotIndex switch
                {
                    0 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType.Translate(),
                    1 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations?.ElementAtOrDefault(0)?.ShotType.Translate(),
                    2 => deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations?.ElementAtOrDefault(1)?.ShotType.Translate(),
                    _ => null
                };
            }
        }


        public string? Triggered
        {
            get
            {
                var pcMode = deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode;

                if (pcMode.HasValue && !pcMode.Value && shotIndex > 1)
                {
                    return null;
                }

                return shotIndex switch
                {
                    0 => deviceViewModel.SelectedDevice?.MandatoryShotTriggered == true ? Localizer.Instance["Yes"] : null,
                    1 => deviceViewModel.SelectedDevice?.OptionalShot1Triggered == true ? Localizer.Instance["Yes"] : null,
                    2 => deviceViewModel.SelectedDevice?.OptionalShot2Triggered == true ? Localizer.Instance["Yes"] : null,
                    _ => null
                };
            }
        }

        public string? TriggerChanged
        {
            get
            {
                var pcMode = deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode;

                if (pcMode.HasValue && !pcMode.Value && shotIndex > 1)
                {
                    return null;
                }

                // Index 3 reaches its arm only when PcMode is not false; otherwise the guard above
                // has already returned null.
                return shotIndex switch
                {
                    0 => deviceViewModel.SelectedDevice?.MandatoryShotTriggeredTimeStamp?.ToString("T"),
                    1 => deviceViewModel.SelectedDevice?.OptionalShot1TriggeredTimeStamp?.ToString("T"),
                    2 => deviceViewModel.SelectedDevice?.OptionalShot2TriggeredTimeStamp?.ToString("T"),
                    3 => deviceViewModel.SelectedDevice?.OptionalShot3TriggeredTimeStamp?.ToString("T"),
                    _ => null
                };
            }
        }
    }
}
