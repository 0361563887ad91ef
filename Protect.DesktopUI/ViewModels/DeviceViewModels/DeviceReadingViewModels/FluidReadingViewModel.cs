/*
 * Turns the selected device's fluid data, warning codes and error codes into display text and
 * alert flags. All values are read live from `deviceViewModel.SelectedDevice`. The alert combines
 * three things: detection (only `FluidStatus.Ok` counts), the low-fluid warning W2, and the errors
 * E1 and E2. The replacement countdown and date add `FluidContainerLifeSpan` to `LastFluidChange`,
 * with the same day-text and 2022 rules as the battery view model.
 */
using System;
using System.Linq;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels
{
    public class FluidReadingViewModel : DeviceEventsViewModelBase, IFluidReadingViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IDomainSettings domainSettings;

        public FluidReadingViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings) : base(typeof(FluidReadingViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.domainSettings = domainSettings;
        }

        #region GUI Support functions

        public string? FluidLevelDescription
        {
            get
            {
                var fluidLevel = deviceViewModel.SelectedDevice?.DeviceFluid?.FluidLevel;
                var fluidLevelMax = deviceViewModel.SelectedDevice?.DeviceFluid?.FluidLevelMax;
                if (fluidLevel != null && fluidLevelMax != null)
                {
                    // Multiply fluidLevel by 100 so we don't lose resolution
                    var percentLevel = (int)Math.Round(100.0 * fluidLevel.Value / fluidLevelMax.Value);
                    // For example, a level of 150 with a maximum of 500 gives `Math.Round(30.0)` =
                    // 30 and reads "150 ml left (30%)". `Math.Round` rounds halves to even, so
                    // 12.5 becomes 12.
                    return $"{fluidLevel} ml {Localizer.Instance["Left"].ToLowerInvariant()} ({percentLevel}%)";
                }
                else
                {
                    return null;
                }
            }
        }

        public int? ShotsLeft => deviceViewModel.SelectedDevice?.DeviceFluid?.ShotsLeft;
        /// <summary>
        /// True when the fluid is not reported as Ok (including no fluid data), when W2 is present,
        /// or when E1 or E2 is present.
        /// </summary>
        public bool HighlightAlert => !FluidDetected || FluidLow || FluidErrors;

        /// <summary>
        /// Only warning code W2 counts as low fluid. A missing device gives false.
        /// </summary>
        public bool FluidLow => deviceViewModel.SelectedDevice?.Warnings.Any(x => x == WarningCode.W2) == true;

        /// <summary>
        /// Only E1 and E2 count as fluid errors. Other codes are ignored, and a missing device
        /// gives false.
        /// </summary>
        public bool FluidErrors => deviceViewModel.SelectedDevice?.Errors.Any(x => x switch
        {
            ErrorCode.E1 => true,
            ErrorCode.E2 => true,
            _ => false,
        }) == true;

        /// <summary>
        /// The result matches `ShotsLeft` having a value.
        /// </summary>
        public bool ShotsLeftIconVisible
        {
            get
            {
                var device = deviceViewModel.SelectedDevice;

                if (device == null)
                {
                    return false;
                }

                var deviceFluid = device.DeviceFluid;

                if (deviceFluid == null)
                {
                    return false;
                }

                return deviceFluid.ShotsLeft != null;
            }
        }

        /// <summary>
        /// Any other status, or missing fluid data, counts as not detected.
        /// </summary>
        public bool FluidDetected => deviceViewModel.SelectedDevice?.DeviceFluid?.FluidStatus == FluidStatus.Ok;

        public string? NotDetectedText => Localizer.Instance["NotDetected"].ToUpperInvariant();

        #region FluidDate

        /// <summary>
        /// Negative once the container is overdue. For example, a change 10 days ago with a 30-day
        /// lifespan leaves about 20 days.
        /// </summary>
        private TimeSpan? TimeUntilFluidChange => deviceViewModel.SelectedDevice?.LastFluidChange == null ? null : deviceViewModel.SelectedDevice.LastFluidChange!.Value.Add(domainSettings.FluidContainerLifeSpan) - DateTimeOffset.Now;

        /// <summary>
        /// Days below -3650 show 0 in the singular form. Exactly 1 uses the singular. Any other
        /// value, including 0 and other negatives, uses the plural form.
        /// </summary>
        public string? FluidReplacementDateInfo => TimeUntilFluidChange == null ? null : TimeUntilFluidChange.Value.Days < -3650 ? string.Format(Localizer.Instance["ReplaceInDay"], 0) : TimeUntilFluidChange.Value.Days == 1 ? string.Format(Localizer.Instance["ReplaceInDay"], TimeUntilFluidChange.Value.Days) : string.Format(Localizer.Instance["ReplaceInDays"], TimeUntilFluidChange.Value.Days);

        public string? FluidReplacementDate => getFluidReplacementDate();

        private string? getFluidReplacementDate()
        {
            String? fluidDate2Display = "";

            if (deviceViewModel.SelectedDevice?.LastFluidChange == null)
            {
                fluidDate2Display = null;
            }
            else
            {
                // A change dated 2022 or earlier shows the "LastServiceNA" text instead of a date.
                if (deviceViewModel.SelectedDevice?.LastFluidChange!.Value.Year <= 2022)
                {
                    fluidDate2Display = $"({Localizer.Instance["LastServiceNA"]})";
                }
                else
                {
                    // Short date in the current culture, wrapped in parentheses.
                    fluidDate2Display = $"({deviceViewModel.SelectedDevice.LastFluidChange!.Value.Add(domainSettings.FluidContainerLifeSpan):d})"; // Display the date it needs to be replaced
                }
            }

            return fluidDate2Display;
        }
        #endregion FluidDate

        #endregion
    }
}
