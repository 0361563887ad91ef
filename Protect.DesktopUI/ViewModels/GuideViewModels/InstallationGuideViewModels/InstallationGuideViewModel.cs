/*
 * Drives a step-by-step installation guide: a one-based page index is mapped to an
 * InstallationGuidePage value, and the view binds to visibility flags, a title and an "n/total"
 * counter derived from it. Each page change raises notifications for all of those derived values
 * and updates the instructions panel; on the configuration page the selected device's PcMode
 * decides whether the PC or the DIP sub-guide shows its instructions. Finishing either sub-guide,
 * or a device change, raises GoToDashboardEvent and then returns the guide to page one. Avalonia
 * re-evaluates CanGoNext and CanGoBack through their DependsOn attributes to enable the navigation
 * buttons.
 */
using Avalonia.Metadata;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using EventArgs = System.EventArgs;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels;

public class InstallationGuideViewModel : DeviceEventsViewModelBase, IInstallationGuideViewModel
{
    #region Private Members
    private readonly IDeviceViewModel deviceViewModel;
    private bool isVisible;

    /// <summary>
    /// The page count is the number of InstallationGuidePage values, so it must stay in step with
    /// the 1-to-4 mapping in the InstallationGuidePage property, or a valid page number could hit
    /// the throwing default arm.
    /// </summary>
    private readonly int numberOfPages = Enum.GetValues<InstallationGuidePage>().Length;
    /// <summary>
    /// One-based: page 1 maps to Mounting, not 0.
    /// </summary>
    private int page = 1;
    private bool nextButtonVisible = true;
    #endregion

    #region Constructors
    public InstallationGuideViewModel(
        IDeviceViewModel deviceViewModel,
        IPcConfigurationGuideViewModel pcConfigurationGuideViewModel,
        IDipConfigurationGuideViewModel dipConfigurationGuideViewModel,
        IGuideInstructionsViewModel guideInstructionsViewModel)
        : base(typeof(InstallationGuideViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;

        PcConfigurationGuideViewModel = pcConfigurationGuideViewModel;
        DipConfigurationGuideViewModel = dipConfigurationGuideViewModel;
        GuideInstructionsViewModel = guideInstructionsViewModel;

        PcConfigurationGuideViewModel.GuideCompleteEvent += (_, args) => OnCompleteGuide(args);
        DipConfigurationGuideViewModel.GuideCompleteEvent += (_, args) => OnCompleteGuide(args);
    }

    /// <summary>
    /// The DeviceEventArgs is passed on as the dashboard event's arguments before the guide is
    /// reset, so listeners react to the device change first.
    /// </summary>
    protected override void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
        base.OnDeviceChanged(sender, e);

        GoToDashboardEvent?.Invoke(this, e);

        // reset the guide
        ResetGuide();
    }
    #endregion

    #region OverlayViewModel Implementation
    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }

    public void GoToDashboard(EventArgs e) => GoToDashboardEvent?.Invoke(this, e);

    public void OnCompleteGuide(EventArgs e)
    {
        GoToDashboardEvent?.Invoke(this, e);

        // reset the guide
        ResetGuide();
    }
    #endregion

    #region IGuideViewModel Implementation

    public event EventHandler? GoToDashboardEvent;

    public void Show()
    {
        // Outside the configuration page any open instructions panel is cleared with a null
        // stepper; on the configuration page the panel is left alone so a sub-guide's instructions
        // stay visible.
        if (InstallationGuidePage != InstallationGuidePage.Configuration)
            GuideInstructionsViewModel.ToggleGuideInstructions((IStepperViewModel?)null);

        IsVisible = true; // shown last to allow updates to complete
    }

    public void Hide() => IsVisible = false;
    #endregion

    #region IInstallationGuideViewModel implementation
    public IPcConfigurationGuideViewModel PcConfigurationGuideViewModel { get; }
    public IDipConfigurationGuideViewModel DipConfigurationGuideViewModel { get; }
    public IGuideInstructionsViewModel GuideInstructionsViewModel { get; }
    #endregion

    #region Methods and Properties
    private int Page
    {
        get => page;
        set
        {
            // The flags, number and title below are computed properties with no backing fields, so
            // each needs its own notification; note the rest of this setter runs even when the
            // value did not change.
            this.RaiseAndSetIfChanged(ref page, value);

            this.RaisePropertyChanged(nameof(MountingPageVisible));
            this.RaisePropertyChanged(nameof(WiringPageVisible));
            this.RaisePropertyChanged(nameof(ApproachPageVisible));
            this.RaisePropertyChanged(nameof(PcModeConfigurationPageVisible));
            this.RaisePropertyChanged(nameof(DipConfigurationPageVisible));

            this.RaisePropertyChanged(nameof(PageNumber));
            this.RaisePropertyChanged(nameof(PageTitle));

            // If PcMode is null, neither configuration flag is true, so no sub-guide instructions
            // are toggled on this page.
            if (InstallationGuidePage == InstallationGuidePage.Configuration)
            {
                if (PcModeConfigurationPageVisible)
                    if (PcConfigurationGuideViewModel is GuideViewModel pcGuide)
                        pcGuide.ToggleGuideInstructions(); //show the PC configuration guide instructions

                if (DipConfigurationPageVisible)
                    if (DipConfigurationGuideViewModel is GuideViewModel dipGuide)
                        dipGuide.ToggleGuideInstructions(); // show the DIP configuration guide instructions
            }
            else
                GuideInstructionsViewModel.ToggleGuideInstructions((IStepperViewModel?)null);
        }
    }

    private InstallationGuidePage InstallationGuidePage
    {
        // Any page outside 1 to 4 throws here, and every visibility flag and the title read this
        // property, so Page must stay in that range.
        get => Page switch
        {
            1 => InstallationGuidePage.Mounting,
            2 => InstallationGuidePage.Wiring,
            3 => InstallationGuidePage.Approach,
            4 => InstallationGuidePage.Configuration,
            _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(Page)
        };
    }

    /// <summary>
    /// For example, page 2 with four enum values gives "2/4".
    /// </summary>
    public string PageNumber => $"{Page}/{numberOfPages}";

    public string PageTitle => InstallationGuidePage switch
    {
        InstallationGuidePage.Mounting => Localizer.Instance["Mounting"],
        InstallationGuidePage.Wiring => Localizer.Instance["Wiring"],
        InstallationGuidePage.Approach => Localizer.Instance["InstallationGuide_ConfigApproachTitle"],
        InstallationGuidePage.Configuration => Localizer.Instance["Configuration"],
        _ => Localizer.Instance["Unknown"]
    };

    public bool MountingPageVisible => InstallationGuidePage.Equals(InstallationGuidePage.Mounting);
    public bool WiringPageVisible => InstallationGuidePage.Equals(InstallationGuidePage.Wiring);
    public bool ApproachPageVisible => InstallationGuidePage.Equals(InstallationGuidePage.Approach);

    /// <summary>
    /// The two fallbacks make a null PcMode hide both pages: null ?? false is false for PC, and
    /// !(null ?? true) is false for DIP.
    /// </summary>
    public bool PcModeConfigurationPageVisible => InstallationGuidePage.Equals(InstallationGuidePage.Configuration) && (this.PcMode ?? false);
    public bool DipConfigurationPageVisible => InstallationGuidePage.Equals(InstallationGuidePage.Configuration) && !(this.PcMode ?? true);
    /// <summary>
    /// Both a serial number and a live connection for that serial are required.
    /// </summary>
    public bool DeviceConnected => deviceViewModel.SelectedDevice?.SerialNumber is not null && deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);

    public string PcModeDescription
    {
        get
        {
            // Null PcMode means the device or its configuration is missing or unset. Otherwise,
            // with PcMode true the result is the IntelliSuite text, a space, then the lower-cased
            // "Enabled" text.
            if (PcMode == null)
                return Localizer.Instance["InvalidValue"];

            var intellisuitePcModeEnabled = $"{Localizer.Instance["InstallationGuide_IntelliSuiteMode"]} ";
            var dipSwitchPcModeEnabled = $"{Localizer.Instance["InstallationGuide_DIPMode"]} ";
            return (PcMode.Value
                       ? intellisuitePcModeEnabled
                       : dipSwitchPcModeEnabled) + Localizer.Instance["Enabled"].ToLowerInvariant();
        }
    }

    public bool? PcMode
    {
        get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.PcMode;
        set
        {
            // Null values and a missing configuration are ignored without error, and no change
            // notification is raised here.
            if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null && value != null)
                deviceViewModel.SelectedDevice.DeviceConfiguration.PcMode = value;
        }
    }

    public bool NextButtonVisible
    {
        get => nextButtonVisible;
        set => this.RaiseAndSetIfChanged(ref nextButtonVisible, value);
    }

    /// <summary>
    /// Until the last page, Mounting can always be left, but later pages need a connected device:
    /// page 1 with no device returns true, page 2 with no device returns false.
    /// </summary>
    [DependsOn(nameof(Page))]
    [DependsOn(nameof(PcMode))]
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by Avalonia")]
    public bool CanGoNext(object parameter) => Page < numberOfPages && (DeviceConnected || InstallationGuidePage == InstallationGuidePage.Mounting);

    /// <summary>
    /// No bounds check here; callers rely on CanGoNext to keep Page within range. The Next button
    /// hides on the last page.
    /// </summary>
    public void GoNext()
    {
        Page++;
        NextButtonVisible = Page != numberOfPages;
    }

    [DependsOn(nameof(Page))]
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by Avalonia")]
    public bool CanGoBack(object parameter) => Page > 1;

    /// <summary>
    /// Relies on CanGoBack to keep Page at 1 or above; stepping back from the last page makes the
    /// Next button visible again.
    /// </summary>
    public void GoBack()
    {
        Page--;
        NextButtonVisible = Page != numberOfPages;
    }

    public void ShowCeilingMountGuideInstructions() => GuideInstructionsViewModel.ToggleGuideInstructions(GuideInstruction.CeilingMountInstructions);

    public void ShowHiddenCeilingMountGuideInstructions() => GuideInstructionsViewModel.ToggleGuideInstructions(GuideInstruction.HiddenCeilingMountInstructions);

    public void ShowWallMountGuideInstructions() => GuideInstructionsViewModel.ToggleGuideInstructions(GuideInstruction.WallMountInstructions);

    public void ShowWiringStandardGuideInstructions() => GuideInstructionsViewModel.ToggleGuideInstructions(GuideInstruction.WiringStandardInstructions);

    public void ShowWiringPanicGuideInstructions() => GuideInstructionsViewModel.ToggleGuideInstructions(GuideInstruction.WiringPanicInstructions);

    /// <summary>
    /// Setting Page to 1 also fires all the page notifications and clears the instructions panel,
    /// since Mounting is not the configuration page.
    /// </summary>
    private void ResetGuide()
    {
        Page = 1;
        NextButtonVisible = Page != numberOfPages;
    }
    #endregion
}
