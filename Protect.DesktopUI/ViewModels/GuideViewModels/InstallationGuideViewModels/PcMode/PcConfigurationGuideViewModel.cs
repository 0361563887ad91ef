/*
 * Runs the PC-mode installation guide as an ordered chain of step view models, held in the
 * inherited steps list and navigated through the inherited Next, Back and CompleteGuide handlers.
 * The constructor stores the child steps, records which ones belong only to the manual approach,
 * wires each step's navigation events, builds the starting chain and numbers it, and only then
 * listens for the approach choice. When an approach is chosen, OnConfigApproachChosen splices
 * either the eight manual steps or the single profile step in after the approach step, reveals the
 * later test and company steps, and renumbers everything. MapReport turns the device's stored
 * configuration and a few answers from child steps into a PcModeInstallationReport made of display
 * strings.
 */
using Avalonia.Platform;
using DynamicData;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Utility.Helpers;
using Protect.DesktopUI.ViewModels.CustomEventArgs;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Protect.Architecture.Configuration;
using Microsoft.Extensions.Logging;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;

public class PcConfigurationGuideViewModel : GuideViewModel, IPcConfigurationGuideViewModel
{
    /// <summary>
    /// Holds the steps that belong in the chain only under the manual approach. They live here,
    /// outside steps, so they can be removed and spliced back in whole each time the approach
    /// changes. The order of this list is the order they appear after the approach step.
    /// </summary>
    private readonly List<IStepperViewModel> manualApproachSteps = [];

    public PcConfigurationGuideViewModel(
        IDeviceViewModel deviceViewModel,
        IGuideInstructionsViewModel guideInstructionsViewModel,
        IServiceModeGuideViewModel serviceModeGuideViewModel,
        IFluidContainerGuideViewModel fluidContainerGuideViewModel,
        IInstallBatteryGuideViewModel installBatteryGuideViewModel,
        IIdentityGuideViewModel identityGuideViewModel,
        IPcGuideConfigApproachViewModel pcGuideConfigApproachViewModel,
        IPcGuideTriggerLevelsViewModel pcGuideTriggerLevelsViewModel,
        IPcGuideMandatoryShotViewModel pcGuideMandatoryShotViewModel,
        IPcGuideOptionalShotViewModel pcGuideOptionalShotViewModel,
        IPcGuideConfigProfileViewModel pcGuideConfigProfileViewModel,
        IInputTestGuideViewModel inputTestGuideViewModel,
        IRelayTestGuideViewModel relayTestGuideViewModel,
        IPcGuideVisibilityTestViewModel pcGuideVisibilityTestViewModel,
        IPcGuideExternalTamperViewModel pcGuideExternalTamperViewModel,
        IPcGuideInternalTamperViewModel pcGuideInternalTamperViewModel,
        IPcGuideFireAlarmViewModel pcGuideFireAlarmViewModel,
        IPcGuideEnergySavingViewModel pcGuideEnergySavingViewModel,
        IPcGuideBuzzerViewModel pcGuideBuzzerViewModel,
        ICompanyInfoGuideViewModel companyInfoGuideViewModel,
        IReportWriterService reportWriterService,
        IDeviceManager deviceManager,
        IReportsSettings reportsSettings,
        IAssetLoader assetLoader,
        ILogger<PcConfigurationGuideViewModel> logger) : base(typeof(PcConfigurationGuideViewModel), deviceViewModel, deviceManager, guideInstructionsViewModel, reportWriterService, reportsSettings, assetLoader, logger)
    {
        FluidContainerGuideViewModel = fluidContainerGuideViewModel;
        ServiceModeGuideViewModel = serviceModeGuideViewModel;
        InstallBatteryGuideViewModel = installBatteryGuideViewModel;
        IdentityGuideViewModel = identityGuideViewModel;
        PcGuideConfigApproachViewModel = pcGuideConfigApproachViewModel;
        PcGuideTriggerLevelsViewModel = pcGuideTriggerLevelsViewModel;
        PcGuideMandatoryShotViewModel = pcGuideMandatoryShotViewModel;
        PcGuideOptionalShotViewModel = pcGuideOptionalShotViewModel;
        PcGuideConfigProfileViewModel = pcGuideConfigProfileViewModel;
        InputTestGuideViewModel = inputTestGuideViewModel;
        RelayTestGuideViewModel = relayTestGuideViewModel;
        PcGuideVisibilityTestViewModel = pcGuideVisibilityTestViewModel;
        PcGuideExternalTamperViewModel = pcGuideExternalTamperViewModel;
        PcGuideInternalTamperViewModel = pcGuideInternalTamperViewModel;
        PcGuideFireAlarmViewModel = pcGuideFireAlarmViewModel;
        PcGuideEnergySavingViewModel = pcGuideEnergySavingViewModel;
        PcGuideBuzzerViewModel = pcGuideBuzzerViewModel;
        CompanyInfoGuideViewModel = companyInfoGuideViewModel;

        // The order of these calls matters. The manual list must exist before InitializeSteps
        // hides its members, and numbering must come after the chain is built because numbers are
        // taken from positions in steps.
        PopulateManualApproachSteps();
        InitializeStepFlow();
        InitializeSteps();
        SetStepNumbers();

        // Subscribed last, so a choice can only reshape a chain that is already complete.
        PcGuideConfigApproachViewModel.ApproachChosen += OnConfigApproachChosen;
    }

    public IServiceModeGuideViewModel ServiceModeGuideViewModel { get; }
    public IFluidContainerGuideViewModel FluidContainerGuideViewModel { get; }
    public IInstallBatteryGuideViewModel InstallBatteryGuideViewModel { get; }
    public IIdentityGuideViewModel IdentityGuideViewModel { get; }
    public IPcGuideConfigApproachViewModel PcGuideConfigApproachViewModel { get; }
    public IPcGuideTriggerLevelsViewModel PcGuideTriggerLevelsViewModel { get; }
    public IPcGuideMandatoryShotViewModel PcGuideMandatoryShotViewModel { get; }
    public IPcGuideOptionalShotViewModel PcGuideOptionalShotViewModel { get; }
    public IPcGuideConfigProfileViewModel PcGuideConfigProfileViewModel { get; }
    public IInputTestGuideViewModel InputTestGuideViewModel { get; }
    public IRelayTestGuideViewModel RelayTestGuideViewModel { get; }
    public IPcGuideVisibilityTestViewModel PcGuideVisibilityTestViewModel { get; }
    public IPcGuideExternalTamperViewModel PcGuideExternalTamperViewModel { get; }
    public IPcGuideInternalTamperViewModel PcGuideInternalTamperViewModel { get; }
    public IPcGuideFireAlarmViewModel PcGuideFireAlarmViewModel { get; }
    public IPcGuideEnergySavingViewModel PcGuideEnergySavingViewModel { get; }
    public IPcGuideBuzzerViewModel PcGuideBuzzerViewModel { get; }
    public ICompanyInfoGuideViewModel CompanyInfoGuideViewModel { get; }

    /// <summary>
    /// This value is also copied to the company info step in InitializeStepFlow, so that step knows
    /// which guide it is finishing.
    /// </summary>
    protected override GuideType GuideType => GuideType.InstallationPcMode;

    /// <summary>
    /// The insertion order here fixes the on-screen order of the manual steps: trigger levels first
    /// and buzzer last.
    /// </summary>
    private void PopulateManualApproachSteps()
    {
        manualApproachSteps.Add(PcGuideTriggerLevelsViewModel);
        manualApproachSteps.Add(PcGuideMandatoryShotViewModel);
        manualApproachSteps.Add(PcGuideOptionalShotViewModel);
        manualApproachSteps.Add(PcGuideExternalTamperViewModel);
        manualApproachSteps.Add(PcGuideInternalTamperViewModel);
        manualApproachSteps.Add(PcGuideFireAlarmViewModel);
        manualApproachSteps.Add(PcGuideEnergySavingViewModel);
        manualApproachSteps.Add(PcGuideBuzzerViewModel);
    }

    /// <summary>
    /// Every step except the first forwards GoBackEvent to Back, since the service mode step has no
    /// previous step. The company info step raises CompleteEvent instead of GoNextEvent, which
    /// makes it the end of the guide. Steps given CanGoNextProperty = true can always move on. The
    /// service mode, fluid container and profile steps are left as they are, and the approach step
    /// is set separately in InitializeSteps and OnConfigApproachChosen.
    /// </summary>
    private void InitializeStepFlow()
    {
        ServiceModeGuideViewModel.GoNextEvent += Next;
        FluidContainerGuideViewModel.GoNextEvent += Next;
        FluidContainerGuideViewModel.GoBackEvent += Back;
        InstallBatteryGuideViewModel.GoNextEvent += Next;
        InstallBatteryGuideViewModel.GoBackEvent += Back;
        InstallBatteryGuideViewModel.CanGoNextProperty = true;
        IdentityGuideViewModel.GoNextEvent += Next;
        IdentityGuideViewModel.GoBackEvent += Back;
        IdentityGuideViewModel.CanGoNextProperty = true;
        PcGuideConfigApproachViewModel.GoNextEvent += Next;
        PcGuideConfigApproachViewModel.GoBackEvent += Back;
        PcGuideConfigProfileViewModel.GoNextEvent += Next;
        PcGuideConfigProfileViewModel.GoBackEvent += Back;
        PcGuideTriggerLevelsViewModel.GoNextEvent += Next;
        PcGuideTriggerLevelsViewModel.GoBackEvent += Back;
        PcGuideTriggerLevelsViewModel.CanGoNextProperty = true;
        PcGuideMandatoryShotViewModel.GoNextEvent += Next;
        PcGuideMandatoryShotViewModel.GoBackEvent += Back;
        PcGuideMandatoryShotViewModel.CanGoNextProperty = true;
        PcGuideOptionalShotViewModel.GoNextEvent += Next;
        PcGuideOptionalShotViewModel.GoBackEvent += Back;
        PcGuideOptionalShotViewModel.CanGoNextProperty = true;
        PcGuideExternalTamperViewModel.GoNextEvent += Next;
        PcGuideExternalTamperViewModel.GoBackEvent += Back;
        PcGuideExternalTamperViewModel.CanGoNextProperty = true;
        PcGuideInternalTamperViewModel.GoNextEvent += Next;
        PcGuideInternalTamperViewModel.GoBackEvent += Back;
        PcGuideInternalTamperViewModel.CanGoNextProperty = true;
        PcGuideFireAlarmViewModel.GoNextEvent += Next;
        PcGuideFireAlarmViewModel.GoBackEvent += Back;
        PcGuideFireAlarmViewModel.CanGoNextProperty = true;
        PcGuideEnergySavingViewModel.GoNextEvent += Next;
        PcGuideEnergySavingViewModel.GoBackEvent += Back;
        PcGuideEnergySavingViewModel.CanGoNextProperty = true;
        PcGuideBuzzerViewModel.GoNextEvent += Next;
        PcGuideBuzzerViewModel.GoBackEvent += Back;
        PcGuideBuzzerViewModel.CanGoNextProperty = true;
        InputTestGuideViewModel.GoNextEvent += Next;
        InputTestGuideViewModel.GoBackEvent += Back;
        InputTestGuideViewModel.CanGoNextProperty = true;
        RelayTestGuideViewModel.GoNextEvent += Next;
        RelayTestGuideViewModel.GoBackEvent += Back;
        RelayTestGuideViewModel.CanGoNextProperty = true;
        PcGuideVisibilityTestViewModel.GoNextEvent += Next;
        PcGuideVisibilityTestViewModel.GoBackEvent += Back;
        PcGuideVisibilityTestViewModel.CanGoNextProperty = true;
        // As the last step it shows a Complete button in place of Next, and completion runs
        // CompleteGuide.
        CompanyInfoGuideViewModel.GoBackEvent += Back;
        CompanyInfoGuideViewModel.CompleteEvent += CompleteGuide;
        CompanyInfoGuideViewModel.CompleteButtonVisible = true;
        CompanyInfoGuideViewModel.GoNextButtonVisible = false;
        CompanyInfoGuideViewModel.GuideType = GuideType;
    }

    /// <summary>
    /// Builds the nine-step starting chain and makes the first node current. Neither the profile
    /// step nor the manual steps are in it yet. Positions at this point run from service mode (1)
    /// through the approach step (5) to company info (9). Sealed because the constructor calls it.
    /// </summary>
    protected sealed override void InitializeSteps()
    {
        // Clearing first means the chain is rebuilt from scratch if this runs again, with no
        // duplicate nodes.
        steps.Clear();
        currentNode = steps.AddFirst(ServiceModeGuideViewModel);
        steps.AddLast(FluidContainerGuideViewModel);
        steps.AddLast(InstallBatteryGuideViewModel);
        steps.AddLast(IdentityGuideViewModel);
        steps.AddLast(PcGuideConfigApproachViewModel);
        steps.AddLast(InputTestGuideViewModel);
        steps.AddLast(RelayTestGuideViewModel);
        steps.AddLast(PcGuideVisibilityTestViewModel);
        steps.AddLast(CompanyInfoGuideViewModel);

        // First cannot be null here, because a node was added just above.
        steps.First!.Value.IsSelected = true;
        steps.First.Value.CanGoBackProperty = false;

        // The profile step is hidden and also left out of the chain until the profile approach is
        // picked.
        PcGuideConfigProfileViewModel.IsVisible = false;

        //Initially hide all view models specific to manual approach
        foreach (var step in manualApproachSteps)
        {
            step.IsVisible = false;
        }
        
        //Initially configuration approach can not go next, because configuration screen not yet visited.
        PcGuideConfigApproachViewModel.CanGoNextProperty = false;

        //These step depend on the config approach and must be hid at first
        PcGuideVisibilityTestViewModel.IsVisible = false;
        InputTestGuideViewModel.IsVisible = false;
        RelayTestGuideViewModel.IsVisible = false;
        CompanyInfoGuideViewModel.IsVisible = false;
    }

    /// <summary>
    /// Each number is the step's zero-based position in steps plus one, so the numbers follow the
    /// current chain. After Manual is chosen, trigger levels is 6, buzzer is 13, input test is 14
    /// and company info is 17. After Profile is chosen, the profile step is 6, input test is 7 and
    /// company info is 10. Steps outside the chain also get a value from IndexOf, but it is not a
    /// real position.
    /// </summary>
    protected sealed override void SetStepNumbers()
    {
        ServiceModeGuideViewModel.Step = steps.IndexOf(ServiceModeGuideViewModel) + 1;
        FluidContainerGuideViewModel.Step = steps.IndexOf(FluidContainerGuideViewModel) + 1;
        InstallBatteryGuideViewModel.Step = steps.IndexOf(InstallBatteryGuideViewModel) + 1;
        IdentityGuideViewModel.Step = steps.IndexOf(IdentityGuideViewModel) + 1;
        PcGuideConfigApproachViewModel.Step = steps.IndexOf(PcGuideConfigApproachViewModel) + 1;
        PcGuideConfigProfileViewModel.Step = steps.IndexOf(PcGuideConfigProfileViewModel) + 1;
        PcGuideTriggerLevelsViewModel.Step = steps.IndexOf(PcGuideTriggerLevelsViewModel) + 1;
        PcGuideMandatoryShotViewModel.Step = steps.IndexOf(PcGuideMandatoryShotViewModel) + 1;
        PcGuideOptionalShotViewModel.Step = steps.IndexOf(PcGuideOptionalShotViewModel) + 1;
        PcGuideExternalTamperViewModel.Step = steps.IndexOf(PcGuideExternalTamperViewModel) + 1;
        PcGuideInternalTamperViewModel.Step = steps.IndexOf(PcGuideInternalTamperViewModel) + 1;
        PcGuideFireAlarmViewModel.Step = steps.IndexOf(PcGuideFireAlarmViewModel) + 1;
        PcGuideEnergySavingViewModel.Step = steps.IndexOf(PcGuideEnergySavingViewModel) + 1;
        PcGuideBuzzerViewModel.Step = steps.IndexOf(PcGuideBuzzerViewModel) + 1;
        InputTestGuideViewModel.Step = steps.IndexOf(InputTestGuideViewModel) + 1;
        RelayTestGuideViewModel.Step = steps.IndexOf(RelayTestGuideViewModel) + 1;
        PcGuideVisibilityTestViewModel.Step = steps.IndexOf(PcGuideVisibilityTestViewModel) + 1;
        CompanyInfoGuideViewModel.Step = steps.IndexOf(CompanyInfoGuideViewModel) + 1;
    }

    /// <summary>
    /// Builds the installation report. Every device field is read through null-conditional chains,
    /// so a device with no DeviceConfiguration yields empty strings in place of failing. The
    /// localized words are fetched once and reused for every field.
    /// </summary>
    protected override object MapReport(Device device, DateTime now)
    {
        var notApplied = Localizer.Instance["NotApplied"];
        var noComment = Localizer.Instance["NoComment"];
        // On, Off, Yes and No are upper-cased with invariant rules, so the case change does not
        // depend on the current culture.
        var on = Localizer.Instance["On"].ToUpperInvariant();
        var off = Localizer.Instance["Off"].ToUpperInvariant();
        var yes = Localizer.Instance["Yes"].ToUpperInvariant();
        var no = Localizer.Instance["No"].ToUpperInvariant();
        var reportOpenCircuit = Localizer.Instance["OpenCircuitReports"];

        // Any of these can be null when the configuration or its mandatory shot section is
        // missing. Each report field checks for null before formatting.
        var pulseTime = device.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
        var fogAmount = device.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover;
        var fogVisibility = device.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;
        // This is formatted even when visibility is null, but it is only used when fogVisibility
        // has a value.
        var fogVisibilityResolved = string.Format(Localizer.Instance["MeterVisibility"], fogVisibility);
        var energySavingMode = device.DeviceConfiguration?.EnergySavingMode;
        var buzzer = device.DeviceConfiguration?.Buzzer;
        // A heat-up time is only looked up for the Low and Lowest modes. For example, Low with
        // LowEnergyModeHeatupTime 40 gives HeatDisableLevel "Low, (40W)". None or an unset mode
        // gives an empty HeatDisableLevel, and HeatDisable is OFF for None and empty when unset.
        var currentHeatupTime = energySavingMode switch
        {
            EnergySavingMode.Low => device.LowEnergyModeHeatupTime,
            EnergySavingMode.Lowest => device.LowestEnergyModeHeatupTime,
            _ => null
        };

        // This stays null, not empty, when the configuration has no mandatory trigger inputs. That
        // null is passed as-is to MandatoryTriggers.
        string? mandatoryTriggers = null;
        var inputs = device.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs;
        if (inputs != null)
        {
            // Inputs that ToReadableString cannot express come back null and are dropped before
            // joining. So three inputs where one has no text produce the other two texts separated
            // by ", ".
            var results =
                inputs.Select(x => TriggerInputHelper.ToReadableString(x))
                    .Where(x => x != null);

            mandatoryTriggers = string.Join(", ", results);
        }

        // Summary of the rules in this object. For Buzzer, null gives empty, true gives ON and
        // false gives OFF. For FireDelay, a ShotDelay of 5 gives ON with FireDelaySeconds "5", 0
        // gives OFF, and null gives empty in both fields. Optional shots use ElementAtOrDefault,
        // so only the first three are reported and missing ones become empty. Each trigger level
        // shows the localized open-circuit text for Polarity.Low, "12V" for any other polarity,
        // and empty when unset. The visibility test shows the not-applied text when unanswered.
        // Date and time use the current culture's short patterns.
        return new PcModeInstallationReport
        {
            MachineType = device.MachineName ?? string.Empty,
            MachineId1 = device.Identity?.CustomerName ?? string.Empty,
            MachineId2 = device.Identity?.MachineLocation ?? string.Empty,
            MachineId3 = device.Identity?.Street ?? string.Empty,
            MachineId4 = device.Identity?.City ?? string.Empty,
            AlarmTechnician = CompanyInfoGuideViewModel.Technician ?? string.Empty,
            FirmwareVersion = device.FirmwareVersion?.VersionPresentation ?? string.Empty,
            InstallerCompany = CompanyInfoGuideViewModel.Company ?? string.Empty,
            PcbSn = device.SerialNumber,
            PcbVersion = device.HardwareVersion?.ToString() ?? string.Empty,
            ServiceDate = now.ToString("d"),
            ServiceTime = now.ToString("t"),
            Buzzer = !buzzer.HasValue ? string.Empty : buzzer.Value ? on : off,
            FireDelay = device.DeviceConfiguration?.ShotDelay == null ? string.Empty : device.DeviceConfiguration?.ShotDelay > 0 ? on : off,
            FireDelaySeconds = device.DeviceConfiguration?.ShotDelay?.ToString() ?? string.Empty,
            FogConfigAmount = fogAmount.HasValue ? $"{fogAmount} m3" : string.Empty,
            FogConfigVisibility = fogVisibility.HasValue ? fogVisibilityResolved : string.Empty,
            HeatDisable = !energySavingMode.HasValue ? string.Empty : energySavingMode == EnergySavingMode.None ? off : on,
            HeatDisableLevel = energySavingMode == EnergySavingMode.None || !energySavingMode.HasValue ? string.Empty : $"{energySavingMode}, ({currentHeatupTime}W)",
            OptionalShot1Trigger = (device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(0)?.TriggerInput).ToReadableString() ?? string.Empty,
            OptionalShot1Type = device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(0)?.ShotType.Translate() ?? string.Empty,
            OptionalShot2Trigger = (device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(1)?.TriggerInput).ToReadableString() ?? string.Empty,
            OptionalShot2Type = device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(1)?.ShotType.Translate() ?? string.Empty,
            OptionalShot3Trigger = (device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(2)?.TriggerInput).ToReadableString() ?? string.Empty,
            OptionalShot3Type = device.DeviceConfiguration?.OptionalShotConfigurations.ElementAtOrDefault(2)?.ShotType.Translate() ?? string.Empty,
            PrimaryTriggerLevel = device.DeviceConfiguration?.TriggerInputPolarityPrimary == null 
                ? string.Empty
                : (device.DeviceConfiguration?.TriggerInputPolarityPrimary == Polarity.Low ? reportOpenCircuit : "12V") ?? string.Empty,
            SecondaryTriggerLevel = device.DeviceConfiguration?.TriggerInputPolaritySecondary == null
                ? string.Empty
                : (device.DeviceConfiguration?.TriggerInputPolaritySecondary == Polarity.Low ? reportOpenCircuit : "12V") ?? string.Empty,
            FireTriggerLevel = device.DeviceConfiguration?.TriggerInputPolarityFire == null 
                ? string.Empty
                : (device.DeviceConfiguration?.TriggerInputPolarityFire == Polarity.Low ? reportOpenCircuit : "12V") ?? string.Empty,
            TamperTriggerLevel = device.DeviceConfiguration?.TriggerInputPolarityTamper == null
                ? string.Empty
                : (device.DeviceConfiguration?.TriggerInputPolarityTamper == Polarity.Low ? reportOpenCircuit : "12V") ?? string.Empty,
            AuxTriggerLevel = device.DeviceConfiguration?.TriggerInputPolarityAux == null
                ? string.Empty
                : (device.DeviceConfiguration?.TriggerInputPolarityAux == Polarity.Low ? reportOpenCircuit : "12V") ?? string.Empty,
            PulseTime = pulseTime?.ToString() ?? string.Empty,
            VisibilityTestPerformed = PcGuideVisibilityTestViewModel.TestPerformed switch
            {
                null => notApplied,
                YesNoOption.Yes => yes,
                _ => no
            },
            VisibilityTestComments = PcGuideVisibilityTestViewModel.Comment ?? noComment,
            MandatoryTriggers = mandatoryTriggers
        };
    }

    /// <summary>
    /// Reshapes the chain after the user picks how to configure the device. The method can run
    /// again when the choice changes, so each branch both adds its own steps and removes the other
    /// branch's steps.
    /// </summary>
    private void OnConfigApproachChosen(object? sender, ConfigApproachEventArgs e)
    {
        // The approach step is deselected first, because the branch below selects the step that
        // becomes current.
        PcGuideConfigApproachViewModel.IsSelected = false;
        
        switch (e.Approach)
        {
            // LinkedList.Remove(T) returns false rather than throwing when the profile step was
            // never inserted, so this is harmless on a first choice.
            case ConfigApproach.Manual:
                PcGuideConfigProfileViewModel.IsVisible = false;
                PcGuideConfigProfileViewModel.IsSelected = false;
                steps.Remove(PcGuideConfigProfileViewModel);

                // lastNode moves to each manual step in turn, so a missing step is inserted right
                // after its predecessor and the list order is kept. A step already present, for
                // example when Manual is chosen twice, is not added again, but lastNode still
                // advances past it.
                var lastNode = steps.Find(PcGuideConfigApproachViewModel);
                foreach (var step in manualApproachSteps)
                {
                    step.IsVisible = true;
                    if (!steps.Contains(step))
                    {
                        steps.AddAfter(lastNode!, step);
                    }
                    lastNode = steps.Find(step);
                }

                // The first manual step, trigger levels, becomes the selected and current node, so
                // navigation continues from there and not from the approach step.
                var selectedGuideStepViewModel = manualApproachSteps.First();

                selectedGuideStepViewModel.IsSelected = true;
                currentNode = steps.Find(selectedGuideStepViewModel);
                break;
            // Every manual step is taken out of the chain and also hidden and deselected, so none
            // of them stays highlighted once it has left the chain.
            case ConfigApproach.Profile:
                foreach (var step in manualApproachSteps)
                {
                    steps.Remove(step);
                    step.IsVisible = false;
                    step.IsSelected = false;
                }
                // The Contains check keeps the profile step from being inserted twice when Profile
                // is chosen again.
                if (!steps.Contains(PcGuideConfigProfileViewModel))
                {
                    steps.AddAfter(steps.Find(PcGuideConfigApproachViewModel)!, PcGuideConfigProfileViewModel);
                }

                // Saved configurations are imported before the step is shown and selected, so the
                // profile step already has its data when it appears.
                PcGuideConfigProfileViewModel.ImportSavedConfigs();

                PcGuideConfigProfileViewModel.IsVisible = true;
                PcGuideConfigProfileViewModel.IsSelected = true;
                currentNode = steps.Find(PcGuideConfigProfileViewModel);
                break;
        }

        //These step depend on the config approach and must be shown when approach chosen
        InputTestGuideViewModel.IsVisible = true;
        RelayTestGuideViewModel.IsVisible = true;
        PcGuideVisibilityTestViewModel.IsVisible = true;
        CompanyInfoGuideViewModel.IsVisible = true;
        PcGuideConfigApproachViewModel.CanGoNextProperty = true;

        // Positions have changed, so every step is renumbered; see SetStepNumbers for the
        // resulting numbers in each branch.
        SetStepNumbers();
        ToggleGuideInstructions();
    }

    /// <summary>
    /// Runs the base reset first, then resets the four child steps whose state this guide clears
    /// explicitly: external tamper, internal tamper, fire alarm and company info.
    /// </summary>
    protected override void ResetGuide()
    {
        base.ResetGuide();
        PcGuideExternalTamperViewModel.Reset();
        PcGuideInternalTamperViewModel.Reset();
        PcGuideFireAlarmViewModel.Reset();
        CompanyInfoGuideViewModel.Reset();
    }
}
