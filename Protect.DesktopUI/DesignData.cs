/*
 * Builds ready-made view models for the desktop UI, wired to stub services, NullLogger instances
 * and one mock device, and exposes them as static properties. The stored DeviceViewModel is
 * created first by its property initializer, then the static constructor hands it a device from
 * MockDataFactory, so every view model built later reaches that device through the same
 * DeviceViewModel. Every other property calls a constructor on each read and pulls its arguments
 * from sibling properties. A parent such as TabBarViewModel therefore builds its whole subtree,
 * with private copies of helpers like DomainSettings, DeviceStatusViewModel or BottomBarViewModel.
 * Service arguments are always created inline with new, so no two view models share a stub
 * instance.
 */
using System;
using System.Collections.Generic;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
using Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.Infrastructure.Configuration;
using Protect.Infrastructure.Factories;
using Protect.Infrastructure.Stubs;
using Microsoft.Extensions.Logging.Abstractions;

namespace Protect.DesktopUI;

/// <summary>
/// Because the expression-bodied properties call each other, the references between them must stay
/// acyclic; a property that led back to itself would recurse on every read until the stack
/// overflows.
/// </summary>
internal static class DesignData
{
    /// <summary>
    /// Declaring a static constructor makes the runtime initialize the type on the first access to
    /// any member. C# runs the DeviceViewModel property initializer before this body, so MockData
    /// always finds a constructed DeviceViewModel.
    /// </summary>
    static DesignData()
    {
        MockData();
    }

    #region ViewModels

    /// <summary>
    /// Every property here but DeviceViewModel is expression-bodied, so each read builds a fresh
    /// object graph. Reading MainWindowViewModel constructs the whole tree below it again. Each view
    /// model that takes DeviceViewModel shares the one instance that MockData loads the mock device
    /// into.
    /// </summary>
    public static MainWindowViewModel MainWindowViewModel =>
        new(BurgerMenuViewModel, SideMenuViewModel, TabBarViewModel, BottomBarViewModel, InstallationGuideViewModel, ServiceGuideViewModel, SideMenuToggleViewModel, NewDeviceDialogViewModel, DeviceViewModel);

    public static NewDeviceDialogViewModel NewDeviceDialogViewModel => new();
    /// <summary>
    /// The dialog gets firmware version 1.0.0 with a fixed path string, the shared DeviceViewModel,
    /// and a DeviceManagerStub of its own, distinct from the one held inside DeviceViewModel.
    /// </summary>
    public static FirmwareUpdateDialogViewModel FirmwareUpdateDialogViewModel => new(
        new Firmware(new FirmwareVersion(1, 0, 0), "path"), DeviceViewModel, new DeviceManagerStub());

    /// <summary>
    /// NullLogger discards every entry, so logging in these view models produces no output.
    /// </summary>
    public static DeviceErrorDialogViewModel DeviceErrorDialogViewModel => new(new InstructionsServiceStub(), new NullLogger<DeviceErrorDialogViewModel>());
    public static MandatoryShotDialogViewModel MandatoryShotDialogViewModel => new();
    public static OptionalShotOneDialogViewModel OptionalShotOneDialogViewModel => new();
    public static OptionalShotTwoDialogViewModel OptionalShotTwoDialogViewModel => new();
    public static OptionalShotThreeDialogViewModel OptionalShotThreeDialogViewModel => new();

    public static NewInstallerReadyDialogViewModel NewInstallerReadyDialogViewModel => new();
    public static EditDeviceIdsDialogViewModel EditDeviceIdsDialogViewModel => new("Val1", "Val2", "Val3", "Val4");

    /// <summary>
    /// SideMenuToggleViewModel is read again here, so the burger menu's toggle is a different
    /// object from the one MainWindowViewModel receives directly.
    /// </summary>
    public static BurgerMenuViewModel BurgerMenuViewModel => new(SideMenuToggleViewModel, DeviceViewModel);
    /// <summary>
    /// DeviceViewModel is built once, with its own NewDeviceDialogViewModel. That dialog instance is
    /// separate from the one MainWindowViewModel gets.
    /// </summary>
    public static DeviceViewModel DeviceViewModel { get; } = new(new DeviceManagerStub(), NewDeviceDialogViewModel, new FirmwareServiceStub(), new InstallerServiceStub(), new NullLogger<DeviceViewModel>(), new CommunicationServiceStub());
    /// <summary>
    /// DomainSettings is evaluated afresh, so this side menu gets its own settings object, with
    /// spans computed at the moment of this read.
    /// </summary>
    public static SideMenuViewModel SideMenuViewModel => new(DeviceViewModel, new DeviceManagerStub(), DomainSettings);
    /// <summary>
    /// Each read builds a new bottom bar with its own TestShotButtonViewModel. Reading
    /// ConfigurationPcModeViewModel alone yields two bottom bars: one passed to it directly and one
    /// inside its DeviceConfigurationViewModel.
    /// </summary>
    public static BottomBarViewModel BottomBarViewModel => new(DeviceViewModel, TestShotButtonViewModel);

    /// <summary>
    /// The tab bar receives seven tab view models plus DeviceViewModel. Monitoring, PC-mode
    /// configuration and DIP-switch configuration each build their own DeviceStatusViewModel, so
    /// one read creates three status view models and three error dialogs.
    /// </summary>
    public static TabBarViewModel TabBarViewModel =>
        new(MonitoringViewModel, ConfigurationPcModeViewModel, ConfigurationDipSwitchViewModel, LogViewModel,
            ReportsViewModel, InstructionsViewModel, DiagnosticsViewModel, DeviceViewModel);

    /// <summary>
    /// DeviceReadingViewModel in turn builds its own battery, radiator and fluid reading view
    /// models, separate from those the service guide steps create.
    /// </summary>
    public static MonitoringViewModel MonitoringViewModel =>
        new(DeviceStatusViewModel, DeviceInfoViewModel, DeviceReadingViewModel, ShotConfigSummaryViewModel);

    /// <summary>
    /// Arguments are positional and must follow the constructor's order. The optional shot list
    /// holds two fresh view models numbered 1 and 2, in that order; PcGuideOptionalShotViewModel
    /// builds a separate list with its own instances.
    /// </summary>
    public static ConfigurationPcModeViewModel ConfigurationPcModeViewModel => new(DeviceStatusViewModel,
        DeviceConfigurationViewModel, MandatoryShotConfigViewModel, BottomBarViewModel, new List<IOptionalShotConfigViewModel>{OptionalShotConfigViewModel1, OptionalShotConfigViewModel2});

    /// <summary>
    /// DeviceConfigSummaryViewModel brings the DIP-switch overview and five switch groups with it,
    /// and DeviceInfoViewModel here is a separate instance from the one in MonitoringViewModel.
    /// </summary>
    public static ConfigurationDipSwitchViewModel ConfigurationDipSwitchViewModel => new(DeviceStatusViewModel,
        DeviceInfoViewModel, DeviceConfigSummaryViewModel);

    /// <summary>
    /// Log handling and mail sending both go to stubs, and the log view shares the stored
    /// DeviceViewModel.
    /// </summary>
    public static LogViewModel LogViewModel =>
        new(new DeviceLogHandlerStub(), new MailApiServiceStub(), DeviceViewModel,
            new NullLogger<LogViewModel>());

    public static ReportsViewModel ReportsViewModel =>
        new(DeviceViewModel, new ReportServiceStub(), new NullLogger<ReportsViewModel>());

    public static InstructionsViewModel InstructionsViewModel =>
        new(DeviceViewModel, new InstructionsServiceStub(), new NullLogger<InstructionsViewModel>());

    public static DiagnosticsViewModel DiagnosticsViewModel => new(DeviceViewModel, new FirmwareServiceStub(),
        new DeviceManagerStub(), new CommunicationServiceStub(), new ReportServiceStub());

    /// <summary>
    /// The guide steps are built fresh from their own properties; the tamper, fluid and battery
    /// steps share the stored DeviceViewModel. Report writing and device access go to new stubs,
    /// and assets load through a new Avalonia StandardAssetLoader.
    /// </summary>
    public static ServiceGuideViewModel ServiceGuideViewModel =>
        new(DeviceViewModel, GuideInstructionsViewModel,
            ServiceModeGuideViewModel, ServiceGuideOuterInspectionViewModel, ServiceGuideInnerInspectionViewModel,
            ServiceGuideErrorsView, ServiceGuideTamperViewModel, ServiceGuideInputTestViewModel,
            ServiceGuideTestShotViewModel, ServiceGuideFluidViewModel, ServiceGuideBatteryViewModel, CompanyInfoGuideViewModel,
            new ReportWriterServiceStub(), new DeviceManagerStub(), new ReportsSettings("", "", ""), new Avalonia.Platform.StandardAssetLoader(), new NullLogger<ServiceGuideViewModel>());

    public static ServiceGuideOuterInspectionViewModel ServiceGuideOuterInspectionViewModel => new();
    public static ServiceGuideInnerInspectionViewModel ServiceGuideInnerInspectionViewModel => new();

    /// <summary>
    /// DeviceErrorsViewModel gets its own DeviceErrorDialogViewModel, separate from any dialog held
    /// by a DeviceStatusViewModel.
    /// </summary>
    public static ServiceGuideErrorsView ServiceGuideErrorsView => new(DeviceErrorsViewModel);

    public static ServiceGuideTamperViewModel ServiceGuideTamperViewModel => new(DeviceViewModel);
    public static ServiceGuideTestShotViewModel ServiceGuideTestShotViewModel => new(TestShotButtonViewModel);
    public static ServiceGuideFluidViewModel ServiceGuideFluidViewModel => new(DeviceViewModel, FluidReadingViewModel);
    public static ServiceGuideBatteryViewModel ServiceGuideBatteryViewModel => new(DeviceViewModel, BatteryReadingViewModel);
    public static ServiceGuideInputTestViewModel ServiceGuideInputTestViewModel => new(ShotConfigSummaryViewModel);

    public static CompanyInfoGuideViewModel CompanyInfoGuideViewModel => new();

    public static IdentityGuideViewModel IdentityGuideViewModel => new(DeviceViewModel);

    public static ServiceModeGuideViewModel ServiceModeGuideViewModel => new(DeviceViewModel);

    /// <summary>
    /// Seven instruction view models, each with its own InstructionsServiceStub and typed
    /// NullLogger. This property is read by the service guide, the installation guide and both
    /// configuration guides, so each of them holds a separate set.
    /// </summary>
    public static GuideInstructionsViewModel GuideInstructionsViewModel => new(
        FluidContainerInstructionsViewModel, BatteryInstructionsViewModel,
        WallMountInstructionsViewModel, CeilingMountInstructionsViewModel, HiddenCeilingMountInstructionsViewModel,
        WiringStandardInstructionsViewModel, WiringPanicInstructionsViewModel);

    /// <summary>
    /// The instruction view models take the logger first and the instructions service second; the
    /// other six below follow the same order.
    /// </summary>
    public static FluidContainerInstructionsViewModel FluidContainerInstructionsViewModel =>
        new(new NullLogger<FluidContainerInstructionsViewModel>(), new InstructionsServiceStub());

    public static BatteryInstructionsViewModel BatteryInstructionsViewModel =>
        new(new NullLogger<BatteryInstructionsViewModel>(), new InstructionsServiceStub());

    public static WallMountInstructionsViewModel WallMountInstructionsViewModel =>
        new(new NullLogger<WallMountInstructionsViewModel>(), new InstructionsServiceStub());

    public static CeilingMountInstructionsViewModel CeilingMountInstructionsViewModel => new(
        new NullLogger<CeilingMountInstructionsViewModel>(), new InstructionsServiceStub());

    public static HiddenCeilingMountInstructionsViewModel HiddenCeilingMountInstructionsViewModel => new(
        new NullLogger<HiddenCeilingMountInstructionsViewModel>(), new InstructionsServiceStub());

    public static WiringStandardInstructionsViewModel WiringStandardInstructionsViewModel => new(
        new NullLogger<WiringStandardInstructionsViewModel>(), new InstructionsServiceStub());

    public static WiringPanicInstructionsViewModel WiringPanicInstructionsViewModel => new(
        new NullLogger<WiringPanicInstructionsViewModel>(), new InstructionsServiceStub());

    /// <summary>
    /// Reading this builds three GuideInstructionsViewModel sets: the one passed here and one
    /// inside each of the PC and DIP configuration guides. ServiceModeGuideViewModel,
    /// IdentityGuideViewModel and CompanyInfoGuideViewModel are likewise duplicated across the two
    /// configuration guides.
    /// </summary>
    public static InstallationGuideViewModel InstallationGuideViewModel => new(DeviceViewModel,
        PcConfigurationGuideViewModel, DipConfigurationGuideViewModel, GuideInstructionsViewModel);

    /// <summary>
    /// The step order here differs from the PC guide; for example, the fluid container step follows
    /// the fire alarm delay step. Since the arguments are positional, any change must match the DIP
    /// guide's constructor.
    /// </summary>
    public static DipConfigurationGuideViewModel DipConfigurationGuideViewModel => new(DeviceViewModel,
        GuideInstructionsViewModel, ServiceModeGuideViewModel, InstallBatteryGuideViewModel, IdentityGuideViewModel,
        DipGuideBuzzerViewModel, DipGuideEnergySavingViewModel, DipGuideFireAlarmDelayViewModel,
        FluidContainerGuideViewModel, DipGuideFogAmountViewModel, DipGuideTriggerViewModel, InputTestGuideViewModel,
        RelayTestGuideViewModel, DipGuideVisibilityTestViewModel, CompanyInfoGuideViewModel,
        new ReportWriterServiceStub(), new DeviceManagerStub(), new ReportsSettings("", "", ""), new Avalonia.Platform.StandardAssetLoader(),
        new NullLogger<DipConfigurationGuideViewModel>());

    /// <summary>
    /// Each DIP guide step wraps the stored DeviceViewModel; the fire alarm delay step also gets
    /// its own DomainSettings, and the fog amount step its own FogAmountTableViewModel.
    /// </summary>
    public static DipGuideBuzzerViewModel DipGuideBuzzerViewModel => new(DeviceViewModel);
    public static DipGuideEnergySavingViewModel DipGuideEnergySavingViewModel => new(DeviceViewModel);
    public static DipGuideFireAlarmDelayViewModel DipGuideFireAlarmDelayViewModel => new(DeviceViewModel, DomainSettings);
    public static DipGuideFogAmountViewModel DipGuideFogAmountViewModel => new(DeviceViewModel, FogAmountTableViewModel);
    public static DipGuideTriggerViewModel DipGuideTriggerViewModel => new(DeviceViewModel);
    public static DipGuideVisibilityTestViewModel DipGuideVisibilityTestViewModel => new(DeviceViewModel);

    public static PcConfigurationGuideViewModel PcConfigurationGuideViewModel => new(DeviceViewModel,
        GuideInstructionsViewModel, ServiceModeGuideViewModel, FluidContainerGuideViewModel,
        InstallBatteryGuideViewModel, IdentityGuideViewModel, PcGuideConfigApproachViewModel,
        PcGuideTriggerLevelsViewModel, PcGuideMandatoryShotViewModel, PcGuideOptionalShotViewModel,
        PcGuideConfigProfileViewModel, InputTestGuideViewModel,
        RelayTestGuideViewModel, PcGuideVisibilityTestViewModel, PcGuideExternalTamperViewModel,
        PcGuideInternalTamperViewModel, PcGuideFireAlarmViewModel, PcGuideEnergySavingViewModel, PcGuideBuzzerViewModel,
        CompanyInfoGuideViewModel, new ReportWriterServiceStub(), new DeviceManagerStub(), new ReportsSettings("", "", ""),
        new Avalonia.Platform.StandardAssetLoader(), new NullLogger<PcConfigurationGuideViewModel>());

    public static FluidContainerGuideViewModel FluidContainerGuideViewModel => new(DeviceViewModel);

    public static InstallBatteryGuideViewModel InstallBatteryGuideViewModel => new(DeviceViewModel);

    public static PcGuideConfigApproachViewModel PcGuideConfigApproachViewModel => new();

    public static PcGuideConfigProfileViewModel PcGuideConfigProfileViewModel => new(DeviceViewModel);
    public static PcGuideTriggerLevelsViewModel PcGuideTriggerLevelsViewModel => new(DeviceViewModel);
    /// <summary>
    /// This mandatory shot step wraps a MandatoryShotConfigViewModel that is separate from the one
    /// ConfigurationPcModeViewModel receives.
    /// </summary>
    public static PcGuideMandatoryShotViewModel PcGuideMandatoryShotViewModel => new(MandatoryShotConfigViewModel);

    public static PcGuideOptionalShotViewModel PcGuideOptionalShotViewModel => new(new List<IOptionalShotConfigViewModel>{OptionalShotConfigViewModel1, OptionalShotConfigViewModel2});

    public static InputTestGuideViewModel InputTestGuideViewModel => new(ShotConfigSummaryViewModel);

    public static RelayTestGuideViewModel RelayTestGuideViewModel => new(DeviceViewModel);

    /// <summary>
    /// The visibility test gets DeviceViewModel directly and again through its own
    /// ShotConfigSummaryViewModel, which wraps the same stored instance.
    /// </summary>
    public static PcGuideVisibilityTestViewModel PcGuideVisibilityTestViewModel => new(DeviceViewModel, ShotConfigSummaryViewModel);

    public static PcGuideExternalTamperViewModel PcGuideExternalTamperViewModel => new(DeviceViewModel);
    public static PcGuideInternalTamperViewModel PcGuideInternalTamperViewModel => new(DeviceViewModel);
    public static PcGuideFireAlarmViewModel PcGuideFireAlarmViewModel => new(DeviceViewModel, DomainSettings);
    public static PcGuideEnergySavingViewModel PcGuideEnergySavingViewModel => new(DeviceViewModel);
    public static PcGuideBuzzerViewModel PcGuideBuzzerViewModel => new(DeviceViewModel);
    public static SideMenuToggleViewModel SideMenuToggleViewModel => new();

    #endregion ViewModels

    /// <summary>
    /// Each status view model gets its own error dialog and InstallerServiceStub, while the device
    /// state comes from the shared DeviceViewModel.
    /// </summary>
    public static DeviceStatusViewModel DeviceStatusViewModel =>
        new(DeviceViewModel, DomainSettings, DeviceErrorDialogViewModel, new InstallerServiceStub());

    public static DeviceInfoViewModel DeviceInfoViewModel => new(DeviceViewModel);

    public static DeviceReadingViewModel DeviceReadingViewModel =>
        new(BatteryReadingViewModel, RadiatorReadingViewModel, FluidReadingViewModel);

    public static BatteryReadingViewModel BatteryReadingViewModel => new(DeviceViewModel, DomainSettings);

    public static RadiatorReadingViewModel RadiatorReadingViewModel => new(DeviceViewModel);

    public static FluidReadingViewModel FluidReadingViewModel => new(DeviceViewModel, DomainSettings);

    public static DeviceErrorsViewModel DeviceErrorsViewModel => new(DeviceViewModel, DeviceErrorDialogViewModel);
    public static DeviceClockViewModel DeviceClockViewModel => new(DeviceViewModel);

    /// <summary>
    /// Read by monitoring, the service input test, the install input test and the PC visibility
    /// test, so four separate summaries exist once the main window is built, all over the same
    /// device.
    /// </summary>
    public static ShotConfigSummaryViewModel ShotConfigSummaryViewModel => new(DeviceViewModel);

    public static DipSwitchOverviewViewModel DipSwitchOverviewViewModel =>
        new(DeviceViewModel, DomainSettings);

    public static ConfigurationProfilesTabViewModel ConfigurationProfilesTabViewModel => new(DeviceViewModel);

    /// <summary>
    /// DeviceConfigurationViewModel takes its own BottomBarViewModel, a second bar alongside the
    /// one its parent configuration view receives.
    /// </summary>
    public static DeviceConfigurationViewModel DeviceConfigurationViewModel => new(DeviceViewModel,
        DomainSettings, BottomBarViewModel, ConfigurationProfilesTabViewModel);

    /// <summary>
    /// Of the six arguments, only the overview and the fog amount group reach the device, the
    /// latter through FogAmountTableViewModel; the other four switch groups are built without
    /// arguments.
    /// </summary>
    public static DeviceConfigSummaryViewModel DeviceConfigSummaryViewModel => new(DipSwitchOverviewViewModel, DipSwitchEnergySavingViewModel,
        DipSwitchFogAmountViewModel, DipSwitchTriggerViewModel, DipSwitchFireAlarmDelayViewModel,
        DipSwitchBuzzerViewModel);

    public static MandatoryShotConfigViewModel MandatoryShotConfigViewModel => new(DeviceViewModel, DomainSettings);

    /// <summary>
    /// The object initializer assigns ShotConfigNumber after the constructor returns, so any code
    /// in the constructor runs before the number is set.
    /// </summary>
    public static OptionalShotConfigViewModel OptionalShotConfigViewModel1 => new(DeviceViewModel) { ShotConfigNumber = 1 };

    public static OptionalShotConfigViewModel OptionalShotConfigViewModel2 => new(DeviceViewModel) { ShotConfigNumber = 2 };

    public static DipSwitchEnergySavingViewModel DipSwitchEnergySavingViewModel => new();

    public static DipSwitchFogAmountViewModel DipSwitchFogAmountViewModel => new(FogAmountTableViewModel);

    public static DipSwitchTriggerViewModel DipSwitchTriggerViewModel => new();

    public static DipSwitchFireAlarmDelayViewModel DipSwitchFireAlarmDelayViewModel => new();

    public static DipSwitchBuzzerViewModel DipSwitchBuzzerViewModel => new();

    /// <summary>
    /// DipGuideFogAmountViewModel and DipSwitchFogAmountViewModel each build their own table over
    /// the same DeviceViewModel.
    /// </summary>
    public static FogAmountTableViewModel FogAmountTableViewModel => new(DeviceViewModel);
    /// <summary>
    /// Each button gets its own DeviceManagerStub, not the one held by DeviceViewModel, so a test
    /// shot here goes to a different stub than device changes do.
    /// </summary>
    public static TestShotButtonViewModel TestShotButtonViewModel => new(new DeviceManagerStub(), new NullLogger<BottomBarViewModel>());
    /// <summary>
    /// The three spans are recomputed on every read. DateTime.Now is read twice per subtraction,
    /// left operand first, so the first span is one calendar year minus the ticks between the two
    /// reads: about 365 days, or 366 if the year spans a leap day. The two later spans are two
    /// years, 730 or 731 days. The thirty-day span and the integers 5, 5 and 50 are passed as they
    /// stand.
    /// </summary>
    public static DomainSettings DomainSettings => new(DateTime.Now.AddYears(1) - DateTime.Now, TimeSpan.FromDays(30), DateTime.Now.AddYears(2) - DateTime.Now, DateTime.Now.AddYears(2) - DateTime.Now, 5, 5, 50);

    /// <summary>
    /// Called only from the static constructor, so it runs once per application domain.
    /// </summary>
    private static void MockData()
    {
        // The device comes from MockDataFactory and is given to the stored DeviceViewModel; view
        // models created later reach it only through that shared instance.
        DeviceViewModel.ChangeDevice(MockDataFactory.CreateMockDevice());
    }
}
