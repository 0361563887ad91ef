/*
 * Runs the DIP-switch-mode installation guide as a thirteen-step wizard and turns the result into
 * an installation report. The constructor stores each step view model, wires its next, back and
 * complete events to the guide's navigation, builds the ordered step list and then numbers the
 * steps from their positions, in that order. The DIP steps read switch states live from the
 * selected device. MapReport combines device data with the technician, company and visibility-test
 * entries held by two of the steps, and ResetGuide clears those two steps.
 */
using Avalonia.Platform;
using DynamicData;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Configuration;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Helpers;
using System;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode
{
    public class DipConfigurationGuideViewModel : GuideViewModel, IDipConfigurationGuideViewModel
    {
        public DipConfigurationGuideViewModel(IDeviceViewModel deviceViewModel,
            IGuideInstructionsViewModel guideInstructionsViewModel,
            IServiceModeGuideViewModel serviceModeGuideViewModel,
            IInstallBatteryGuideViewModel installBatteryGuideViewModel,
            IIdentityGuideViewModel identityGuideViewModel,
            IDipGuideBuzzerViewModel dipGuideBuzzerViewModel,
            IDipGuideEnergySavingViewModel dipGuideEnergySavingViewModel,
            IDipGuideFireAlarmDelayViewModel dipGuideFireAlarmDelayViewModel,
            IFluidContainerGuideViewModel fluidContainerGuideViewModel,
            IDipGuideFogAmountViewModel dipGuideFogAmountViewModel,
            IDipGuideTriggerViewModel dipGuideTriggerViewModel,
            IInputTestGuideViewModel inputTestGuideViewModel,
            IRelayTestGuideViewModel relayTestGuideViewModel,
            IDipGuideVisibilityTestViewModel dipGuideVisibilityTestViewModel,
            ICompanyInfoGuideViewModel companyInfoGuideViewModel,
            IReportWriterService reportWriterService,
            IDeviceManager deviceManager,
            IReportsSettings reportsSettings,
            IAssetLoader assetLoader,
            ILogger<DipConfigurationGuideViewModel> logger)
                : base(typeof(DipConfigurationGuideViewModel), deviceViewModel, deviceManager, guideInstructionsViewModel, reportWriterService, reportsSettings, assetLoader, logger)
        {
            ServiceModeGuideViewModel = serviceModeGuideViewModel;
            InstallBatteryGuideViewModel = installBatteryGuideViewModel;
            IdentityGuideViewModel = identityGuideViewModel;
            DipGuideBuzzerViewModel = dipGuideBuzzerViewModel;
            DipGuideEnergySavingViewModel = dipGuideEnergySavingViewModel;
            DipGuideFireAlarmDelayViewModel = dipGuideFireAlarmDelayViewModel;
            FluidContainerGuideViewModel = fluidContainerGuideViewModel;
            DipGuideFogAmountViewModel = dipGuideFogAmountViewModel;
            DipGuideTriggerViewModel = dipGuideTriggerViewModel;
            InputTestGuideViewModel = inputTestGuideViewModel;
            RelayTestGuideViewModel = relayTestGuideViewModel;
            DipGuideVisibilityTestViewModel = dipGuideVisibilityTestViewModel;
            CompanyInfoGuideViewModel = companyInfoGuideViewModel;

            // The three setup calls run only after every step property is assigned, because they
            // subscribe to and list those instances. SetStepNumbers must follow InitializeSteps,
            // since it reads positions from the list that InitializeSteps builds.
            InitializeStepFlow();
            InitializeSteps();
            SetStepNumbers();
        }

        public IServiceModeGuideViewModel ServiceModeGuideViewModel { get; }
        public IInstallBatteryGuideViewModel InstallBatteryGuideViewModel { get; }
        public IIdentityGuideViewModel IdentityGuideViewModel { get; }
        public IDipGuideBuzzerViewModel DipGuideBuzzerViewModel { get; }
        public IDipGuideEnergySavingViewModel DipGuideEnergySavingViewModel { get; }
        public IDipGuideFireAlarmDelayViewModel DipGuideFireAlarmDelayViewModel { get; }
        public IFluidContainerGuideViewModel FluidContainerGuideViewModel { get; }
        public IDipGuideFogAmountViewModel DipGuideFogAmountViewModel { get; }
        public IDipGuideTriggerViewModel DipGuideTriggerViewModel { get; }
        public IInputTestGuideViewModel InputTestGuideViewModel { get; }
        public IRelayTestGuideViewModel RelayTestGuideViewModel { get; }
        public IDipGuideVisibilityTestViewModel DipGuideVisibilityTestViewModel { get; }
        public ICompanyInfoGuideViewModel CompanyInfoGuideViewModel { get; }
        /// <summary>
        /// Also handed to the company-info step in InitializeStepFlow. Being an expression-bodied
        /// override, it is already usable while the constructor runs.
        /// </summary>
        protected override GuideType GuideType => GuideType.InstallationDipSwitchMode;

        /// <summary>
        /// Subscription order here is independent of the step sequence, which InitializeSteps
        /// fixes. The service-mode step gets no back handler. Neither it nor the fluid-container
        /// step has CanGoNextProperty set here, so this method leaves their value unchanged, while
        /// every middle step listed below is opened unconditionally.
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

            DipGuideTriggerViewModel.GoNextEvent += Next;
            DipGuideTriggerViewModel.GoBackEvent += Back;
            DipGuideTriggerViewModel.CanGoNextProperty = true;

            DipGuideFogAmountViewModel.GoNextEvent += Next;
            DipGuideFogAmountViewModel.GoBackEvent += Back;
            DipGuideFogAmountViewModel.CanGoNextProperty = true;

            DipGuideFireAlarmDelayViewModel.GoNextEvent += Next;
            DipGuideFireAlarmDelayViewModel.GoBackEvent += Back;
            DipGuideFireAlarmDelayViewModel.CanGoNextProperty = true;

            DipGuideEnergySavingViewModel.GoNextEvent += Next;
            DipGuideEnergySavingViewModel.GoBackEvent += Back;
            DipGuideEnergySavingViewModel.CanGoNextProperty = true;

            DipGuideBuzzerViewModel.GoNextEvent += Next;
            DipGuideBuzzerViewModel.GoBackEvent += Back;
            DipGuideBuzzerViewModel.CanGoNextProperty = true;

            InputTestGuideViewModel.GoNextEvent += Next;
            InputTestGuideViewModel.GoBackEvent += Back;
            InputTestGuideViewModel.CanGoNextProperty = true;

            RelayTestGuideViewModel.GoNextEvent += Next;
            RelayTestGuideViewModel.GoBackEvent += Back;
            RelayTestGuideViewModel.CanGoNextProperty = true;

            DipGuideVisibilityTestViewModel.GoNextEvent += Next;
            DipGuideVisibilityTestViewModel.GoBackEvent += Back;
            DipGuideVisibilityTestViewModel.CanGoNextProperty = true;

            // The last step has no next handler. It shows a complete button instead of next,
            // raises CompleteEvent into CompleteGuide, and receives this guide's type.
            CompanyInfoGuideViewModel.GoBackEvent += Back;
            CompanyInfoGuideViewModel.CompleteEvent += CompleteGuide;
            CompanyInfoGuideViewModel.CompleteButtonVisible = true;
            CompanyInfoGuideViewModel.GoNextButtonVisible = false;
            CompanyInfoGuideViewModel.GuideType = GuideType;
        }

        /// <summary>
        /// Rebuilds the linked list from scratch, so a repeated call adds no duplicates, and points
        /// currentNode at the first node. List order is the walk order: service mode, fluid
        /// container, battery, identity, the five DIP steps, input test, relay test, visibility
        /// test and company info.
        /// </summary>
        protected sealed override void InitializeSteps()
        {
            steps.Clear();
            currentNode = steps.AddFirst(ServiceModeGuideViewModel);
            steps.AddLast(FluidContainerGuideViewModel);
            steps.AddLast(InstallBatteryGuideViewModel);
            steps.AddLast(IdentityGuideViewModel);
            steps.AddLast(DipGuideTriggerViewModel);
            steps.AddLast(DipGuideFogAmountViewModel);
            steps.AddLast(DipGuideFireAlarmDelayViewModel);
            steps.AddLast(DipGuideEnergySavingViewModel);
            steps.AddLast(DipGuideBuzzerViewModel);
            steps.AddLast(InputTestGuideViewModel);
            steps.AddLast(RelayTestGuideViewModel);
            steps.AddLast(DipGuideVisibilityTestViewModel);
            steps.AddLast(CompanyInfoGuideViewModel);

            // Only the first step is marked selected and barred from going back. First cannot be
            // null here because thirteen nodes were just added.
            steps.First!.Value.IsSelected = true;
            steps.First!.Value.CanGoBackProperty = false;
        }

        /// <summary>
        /// Each step number is its zero-based list position plus one. For example, service mode
        /// gets 1, the trigger step 5 and company info 13, so reordering InitializeSteps renumbers
        /// the steps without changes here.
        /// </summary>
        protected sealed override void SetStepNumbers()
        {
            ServiceModeGuideViewModel.Step = steps.IndexOf(ServiceModeGuideViewModel) + 1;
            FluidContainerGuideViewModel.Step = steps.IndexOf(FluidContainerGuideViewModel) + 1;
            InstallBatteryGuideViewModel.Step = steps.IndexOf(InstallBatteryGuideViewModel) + 1;
            IdentityGuideViewModel.Step = steps.IndexOf(IdentityGuideViewModel) + 1;
            DipGuideTriggerViewModel.Step = steps.IndexOf(DipGuideTriggerViewModel) + 1;
            DipGuideFogAmountViewModel.Step = steps.IndexOf(DipGuideFogAmountViewModel) + 1;
            DipGuideFireAlarmDelayViewModel.Step = steps.IndexOf(DipGuideFireAlarmDelayViewModel) + 1;
            DipGuideEnergySavingViewModel.Step = steps.IndexOf(DipGuideEnergySavingViewModel) + 1;
            DipGuideBuzzerViewModel.Step = steps.IndexOf(DipGuideBuzzerViewModel) + 1;
            InputTestGuideViewModel.Step = steps.IndexOf(InputTestGuideViewModel) + 1;
            RelayTestGuideViewModel.Step = steps.IndexOf(RelayTestGuideViewModel) + 1;
            DipGuideVisibilityTestViewModel.Step = steps.IndexOf(DipGuideVisibilityTestViewModel) + 1;
            CompanyInfoGuideViewModel.Step = steps.IndexOf(CompanyInfoGuideViewModel) + 1;
        }

        /// <summary>
        /// Builds the DIP-mode installation report from the device's configuration, identity and
        /// versions, plus values held by the company-info and visibility-test steps. Most missing
        /// device data becomes an empty string rather than null.
        /// </summary>
        protected override object? MapReport(Device device, DateTime now)
        {
            // Localized words are looked up once and reused. The on/off and yes/no words are
            // upper-cased for the report.
            var na = Localizer.Instance["NotApplied"];
            var noComment = Localizer.Instance["NoComment"];
            var on = Localizer.Instance["On"].ToUpperInvariant();
            var off = Localizer.Instance["Off"].ToUpperInvariant();
            var yes = Localizer.Instance["Yes"].ToUpperInvariant();
            var no = Localizer.Instance["No"].ToUpperInvariant();
            var openCircuit = Localizer.Instance["OpenCircuitReports"];

            var dipSwitch2 = device.DeviceConfiguration?.DipSwitch2;
            var dipSwitch3 = device.DeviceConfiguration?.DipSwitch3;
            var dipSwitch4 = device.DeviceConfiguration?.DipSwitch4;

            // The shot volume is resolved only when switches 2, 3 and 4 are all known. With no
            // configuration, or any of them null, FogConfigAmount stays empty. There is no
            // demo-mode branch here, unlike the fog step's text, so all three off is passed to the
            // helper like any other combination.
            int? fogAmount = null;
            if (dipSwitch2 is not null && dipSwitch3 is not null && dipSwitch4 is not null)
            {
                fogAmount = FogAmountHelper.ResolveShotVolume(dipSwitch2.Value, dipSwitch3.Value, dipSwitch4.Value, device);
            }

            // The formatted text is built even when visibility is null, but it only reaches the
            // report when visibility has a value.
            var visibility = device.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;
            var visibilityText = string.Format(Localizer.Instance["MeterVisibility"], visibility);

            var dipSwitch1 = device.DeviceConfiguration?.DipSwitch1;
            var dipSwitch10 = device.DeviceConfiguration?.DipSwitch10;
            var dipSwitch8 = device.DeviceConfiguration?.DipSwitch8;
            var dipSwitch5 = device.DeviceConfiguration?.DipSwitch5;
            var dipSwitch6 = device.DeviceConfiguration?.DipSwitch6;
            var dipSwitch7 = device.DeviceConfiguration?.DipSwitch7;

            // Switch fields follow one rule. Null gives an empty string, true gives ON or 12V, and
            // false gives OFF or the localized open-circuit text; for example, switch 5 on yields
            // PrimaryTriggerLevel "12V". Switch 10 feeds Buzzer, 8 FireDelay, 1 HeatDisable and 5
            // to 7 the trigger levels. Dates use the short date and time formats. An unanswered
            // visibility test gives the NotApplied text, Yes gives YES and any other answer NO; a
            // null comment becomes the NoComment text.
            return new DipModeInstallationReport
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
                Buzzer = dipSwitch10 is null ? string.Empty : dipSwitch10.Value ? on : off,
                FireDelay = dipSwitch8 is not null ? dipSwitch8.Value ? on : off : string.Empty,
                FogConfigAmount = fogAmount is not null ? $"{fogAmount} m3" : string.Empty,
                FogConfigVisibility = visibility is not null ? visibilityText : string.Empty,
                HeatDisable = dipSwitch1 is not null ? (dipSwitch1.Value ? on : off) : string.Empty,
                PrimaryTriggerLevel = dipSwitch5 is not null ? (dipSwitch5.Value ? "12V" : openCircuit) : string.Empty,
                SecondaryTriggerLevel = dipSwitch6 is not null ? (dipSwitch6.Value ? "12V" : openCircuit) : string.Empty,
                AuxTriggerLevel = dipSwitch7 is not null ? (dipSwitch7.Value ? "12V" : openCircuit) : string.Empty,
                VisibilityTestPerformed = DipGuideVisibilityTestViewModel.TestPerformed is not null
                    ? DipGuideVisibilityTestViewModel.TestPerformed is YesNoOption.Yes
                        ? yes
                        : no
                    : na,
                VisibilityTestComments = DipGuideVisibilityTestViewModel.Comment ?? noComment
            };
        }

        /// <summary>
        /// The base reset runs first. Then the two steps whose own entries MapReport reads (test
        /// answer, comment, technician, company) are reset. The DIP steps read live from the
        /// selected device.
        /// </summary>
        protected override void ResetGuide()
        {
            base.ResetGuide();

            DipGuideVisibilityTestViewModel.Reset();
            CompanyInfoGuideViewModel.Reset();
        }
    }
}
