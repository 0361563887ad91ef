/*
 * Runs the service guide as a fixed, ten-step wizard and turns the answers into a service report.
 * The constructor wires each step's navigation events to this guide's Next, Back and CompleteGuide
 * handlers. It then builds the linked list of steps and numbers each step from its position in
 * that list, so InitializeStepFlow, InitializeSteps and SetStepNumbers must run in that order.
 * MapReport reads the step view models' answers into a ServiceReport. StoreServiceDates queues
 * extra date commands for the battery and fluid container, and ResetGuide clears each step's
 * answers.
 */
using Avalonia.Platform;
using DynamicData;
using Protect.Architecture.Commands.Enums;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;
using Protect.Architecture.Configuration;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels;
using Protect.Infrastructure.Commands;
using ReactiveUI;
using System;
using Microsoft.Extensions.Logging;
using EventArgsTime = System.EventArgs;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    /// <summary>
    /// Service variant of GuideViewModel: it supplies the step order, the step numbers, the report
    /// mapping and the service-date commands for a service visit.
    /// </summary>
    public class ServiceGuideViewModel : GuideViewModel, IServiceGuideViewModel
    {
        /// <summary>
        /// All step view models are injected and kept for the guide's lifetime. The remaining
        /// services go straight to the base constructor.
        /// </summary>
        public ServiceGuideViewModel(IDeviceViewModel deviceViewModel, IGuideInstructionsViewModel guideInstructionsViewModel,
            IServiceModeGuideViewModel serviceModeGuideViewModel, IServiceGuideOuterInspectionViewModel serviceGuideOuterInspectionViewModel,
            IServiceGuideInnerInspectionViewModel serviceGuideInnerInspectionViewModel, IServiceGuideErrorsView serviceGuideErrorsView,
            IServiceGuideTamperViewModel serviceGuideTamperViewModel, IServiceGuideInputTestViewModel serviceGuideInputTestViewModel,
            IServiceGuideTestShotViewModel serviceGuideTestShotViewModel, IServiceGuideFluidViewModel serviceGuideFluidViewModel,
            IServiceGuideBatteryViewModel serviceGuideBatteryViewModel, ICompanyInfoGuideViewModel companyInfoGuideViewModel,
            IReportWriterService reportWriterService, IDeviceManager deviceManager, IReportsSettings reportsSettings,
            IAssetLoader assetLoader, ILogger<ServiceGuideViewModel> logger)
            : base(typeof(ServiceGuideViewModel), deviceViewModel, deviceManager, guideInstructionsViewModel, reportWriterService, reportsSettings, assetLoader, logger)
        {
            ServiceModeGuideViewModel = serviceModeGuideViewModel;
            ServiceGuideOuterInspectionViewModel = serviceGuideOuterInspectionViewModel;
            ServiceGuideInnerInspectionViewModel = serviceGuideInnerInspectionViewModel;
            ServiceGuideErrorsView = serviceGuideErrorsView;
            ServiceGuideTamperViewModel = serviceGuideTamperViewModel;
            ServiceGuideInputTestViewModel = serviceGuideInputTestViewModel;
            ServiceGuideTestShotViewModel = serviceGuideTestShotViewModel;
            ServiceGuideFluidViewModel = serviceGuideFluidViewModel;
            ServiceGuideBatteryViewModel = serviceGuideBatteryViewModel;
            CompanyInfoGuideViewModel = companyInfoGuideViewModel;

            // Event wiring and per-step flags come first; building the list is independent of it.
            InitializeStepFlow();
            // Must precede SetStepNumbers, because step numbers are read from the list built here.
            InitializeSteps();
            SetStepNumbers();
        }

        /// <summary>
        /// Backing field for IsVisible.
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// Any device change first raises GoToDashboardEvent, then lets the base handle the change,
        /// so subscribers hear about it before the base reacts.
        /// </summary>
        protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            // The null-conditional call makes this a no-op when nothing is subscribed.
            GoToDashboardEvent?.Invoke(this, EventArgsTime.Empty);
            base.OnDeviceChanged(sender, e);
        }

        /// <summary>
        /// Raised both on a device change and by GoToDashboard.
        /// </summary>
        public event EventHandler? GoToDashboardEvent;

        /// <summary>
        /// Declared with new, so a call made through a GuideViewModel reference runs the base Show,
        /// not this one. Instructions are toggled before the guide becomes visible.
        /// </summary>
        public new void Show()
        {
            ToggleGuideInstructions();
            IsVisible = true;
        }

        /// <summary>
        /// Hides the base Hide in the same way as Show: only calls typed as this class or the
        /// interface reach it.
        /// </summary>
        public new void Hide()
        {
            IsVisible = false;
        }

        /// <summary>
        /// Also copied into the company info step in InitializeStepFlow.
        /// </summary>
        protected override GuideType GuideType => GuideType.Service;
        /// <summary>
        /// RaiseAndSetIfChanged raises a property change only when the value actually differs, so
        /// repeated Show or Hide calls cause no extra notifications.
        /// </summary>
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }
        public IServiceModeGuideViewModel ServiceModeGuideViewModel { get; }
        public IServiceGuideOuterInspectionViewModel ServiceGuideOuterInspectionViewModel { get; }
        public IServiceGuideInnerInspectionViewModel ServiceGuideInnerInspectionViewModel { get; }
        public IServiceGuideErrorsView ServiceGuideErrorsView { get; }
        public IServiceGuideTamperViewModel ServiceGuideTamperViewModel { get; }
        public IServiceGuideInputTestViewModel ServiceGuideInputTestViewModel { get; }
        public IServiceGuideTestShotViewModel ServiceGuideTestShotViewModel { get; }
        public IServiceGuideFluidViewModel ServiceGuideFluidViewModel { get; }
        public IServiceGuideBatteryViewModel ServiceGuideBatteryViewModel { get; }
        public ICompanyInfoGuideViewModel CompanyInfoGuideViewModel { get; }

        /// <summary>
        /// Forwards the caller's event args unchanged, unlike the device-change path, which sends
        /// EventArgs.Empty.
        /// </summary>
        public void GoToDashboard(EventArgsTime e)
        {
            GoToDashboardEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Hooks every step to the guide's navigation handlers. Subscriptions are added with +=, so
        /// calling this twice would deliver each Next or Back event twice.
        /// </summary>
        private void InitializeStepFlow()
        {
            // The first step subscribes only to GoNextEvent; going back from it is also blocked in
            // InitializeSteps.
            ServiceModeGuideViewModel.GoNextEvent += Next;

            ServiceGuideOuterInspectionViewModel.GoNextEvent += Next;
            ServiceGuideOuterInspectionViewModel.GoBackEvent += Back;
            // The middle steps allow advancing as soon as the guide is built, without waiting for
            // an answer.
            ServiceGuideOuterInspectionViewModel.CanGoNextProperty = true;

            ServiceGuideInnerInspectionViewModel.GoNextEvent += Next;
            ServiceGuideInnerInspectionViewModel.GoBackEvent += Back;
            ServiceGuideInnerInspectionViewModel.CanGoNextProperty = true;

            ServiceGuideFluidViewModel.GoNextEvent += Next;
            ServiceGuideFluidViewModel.GoBackEvent += Back;
            ServiceGuideFluidViewModel.CanGoNextProperty = true;

            ServiceGuideBatteryViewModel.GoNextEvent += Next;
            ServiceGuideBatteryViewModel.GoBackEvent += Back;
            ServiceGuideBatteryViewModel.CanGoNextProperty = true;

            ServiceGuideErrorsView.GoNextEvent += Next;
            ServiceGuideErrorsView.GoBackEvent += Back;
            ServiceGuideErrorsView.CanGoNextProperty = true;

            ServiceGuideTamperViewModel.GoNextEvent += Next;
            ServiceGuideTamperViewModel.GoBackEvent += Back;
            ServiceGuideTamperViewModel.CanGoNextProperty = true;

            ServiceGuideInputTestViewModel.GoNextEvent += Next;
            ServiceGuideInputTestViewModel.GoBackEvent += Back;
            ServiceGuideInputTestViewModel.CanGoNextProperty = true;

            ServiceGuideTestShotViewModel.GoNextEvent += Next;
            ServiceGuideTestShotViewModel.GoBackEvent += Back;
            ServiceGuideTestShotViewModel.CanGoNextProperty = true;

            // The last step has no Next subscription. It finishes through CompleteEvent, with the
            // complete button shown in place of the next button.
            CompanyInfoGuideViewModel.GoBackEvent += Back;
            CompanyInfoGuideViewModel.CompleteEvent += CompleteGuide;
            CompanyInfoGuideViewModel.CompleteButtonVisible = true;
            CompanyInfoGuideViewModel.GoNextButtonVisible = false;
            // GuideType here is the override above, so the company info step receives
            // GuideType.Service.
            CompanyInfoGuideViewModel.GuideType = GuideType;
        }

        /// <summary>
        /// Clearing first lets this rebuild the list from scratch instead of appending a second
        /// copy of the steps. The order of the calls below is the order the user walks through.
        /// </summary>
        protected sealed override void InitializeSteps()
        {
            steps.Clear();
            // currentNode starts on the first node, the service mode step.
            currentNode = steps.AddFirst(ServiceModeGuideViewModel);
            steps.AddLast(ServiceGuideOuterInspectionViewModel);
            steps.AddLast(ServiceGuideInnerInspectionViewModel);
            steps.AddLast(ServiceGuideFluidViewModel);
            steps.AddLast(ServiceGuideBatteryViewModel);
            steps.AddLast(ServiceGuideErrorsView);
            steps.AddLast(ServiceGuideTamperViewModel);
            steps.AddLast(ServiceGuideInputTestViewModel);
            steps.AddLast(ServiceGuideTestShotViewModel);
            steps.AddLast(CompanyInfoGuideViewModel);

            // Marks the opening step as the selected one in the UI.
            steps.First.Value.IsSelected = true;
            // Disables going back from the first step, since there is no earlier step.
            steps.First.Value.CanGoBackProperty = false;
        }

        /// <summary>
        /// Each step's number is its position in steps plus one. With the order from
        /// InitializeSteps, the service mode step gets 1, fluid gets 4 and company info gets 10.
        /// Reordering InitializeSteps renumbers the steps without any change here.
        /// </summary>
        protected sealed override void SetStepNumbers()
        {
            ServiceModeGuideViewModel.Step = steps.IndexOf(ServiceModeGuideViewModel) + 1;
            ServiceGuideOuterInspectionViewModel.Step = steps.IndexOf(ServiceGuideOuterInspectionViewModel) + 1;
            ServiceGuideInnerInspectionViewModel.Step = steps.IndexOf(ServiceGuideInnerInspectionViewModel) + 1;
            ServiceGuideFluidViewModel.Step = steps.IndexOf(ServiceGuideFluidViewModel) + 1;
            ServiceGuideBatteryViewModel.Step = steps.IndexOf(ServiceGuideBatteryViewModel) + 1;
            ServiceGuideErrorsView.Step = steps.IndexOf(ServiceGuideErrorsView) + 1;
            ServiceGuideTamperViewModel.Step = steps.IndexOf(ServiceGuideTamperViewModel) + 1;
            ServiceGuideInputTestViewModel.Step = steps.IndexOf(ServiceGuideInputTestViewModel) + 1;
            ServiceGuideTestShotViewModel.Step = steps.IndexOf(ServiceGuideTestShotViewModel) + 1;
            CompanyInfoGuideViewModel.Step = steps.IndexOf(CompanyInfoGuideViewModel) + 1;
        }

        /// <summary>
        /// Builds the report from the device and the step answers. Most status fields read a
        /// nullable YesNoOption: null means unanswered and maps to the localized NotApplied text.
        /// Inspection answers map to OK/FAIL, while "was it done" answers map to YES/NO. Comments
        /// fall back to NoComment only when null, so an empty string is kept as is.
        /// </summary>
        protected override object MapReport(Device device, DateTime now)
        {
            // Localized strings are read once per report. NotApplied and NoComment keep their
            // localized casing.
            var NA = Localizer.Instance["NotApplied"];
            var NoComment = Localizer.Instance["NoComment"];
            // Only the status words are upper-cased, with ToUpperInvariant so the result does not
            // depend on the current culture.
            var Ok = Localizer.Instance["Ok"].ToUpperInvariant();
            var Fail = Localizer.Instance["Fail"].ToUpperInvariant();
            var Yes = Localizer.Instance["Yes"].ToUpperInvariant();
            var No = Localizer.Instance["No"].ToUpperInvariant();
            // Two fields invert the usual rule or skip it. NozzleBlocked == No yields OK, because
            // a blocked nozzle is the failure. TestShot is a plain bool, so it is always YES or NO
            // and never NotApplied. Other fallbacks: FluidShotsLeft becomes "?" when unread, and
            // DeviceErrors is joined with ", ", giving an empty string when there are no errors.
            // Dates use the "d" and "t" short formats of the current culture.
            return new ServiceReport()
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
                NozzleFreeComment = ServiceGuideOuterInspectionViewModel.Comment ?? NoComment,
                NozzleFreeStatus = ServiceGuideOuterInspectionViewModel.NozzleBlocked is null
                ? NA
                : ServiceGuideOuterInspectionViewModel.NozzleBlocked == YesNoOption.No ? Ok : Fail,

                OverallStatus = ServiceGuideInnerInspectionViewModel.OverallOk is null
                ? NA
                : ServiceGuideInnerInspectionViewModel.OverallOk == YesNoOption.Yes ? Ok : Fail,

                OutsideFreeComments = ServiceGuideInnerInspectionViewModel.OverallFunctionalityComment ?? NoComment,

                WireConnStatus = ServiceGuideInnerInspectionViewModel.WiresConnected is null
                ? NA
                : ServiceGuideInnerInspectionViewModel.WiresConnected == YesNoOption.Yes ? Ok : Fail,

                WireConnComments = ServiceGuideInnerInspectionViewModel.WiresComment ?? NoComment,

                WireDamageStatus = ServiceGuideInnerInspectionViewModel.CablesOk is null
                ? NA
                : ServiceGuideInnerInspectionViewModel.CablesOk == YesNoOption.Yes ? Ok : Fail,

                WireDamageComments = ServiceGuideInnerInspectionViewModel.CablesComment ?? NoComment,

                ConnectorDamageStatus = ServiceGuideInnerInspectionViewModel.ConnectorsOk is null
                ? NA
                : ServiceGuideInnerInspectionViewModel.ConnectorsOk == YesNoOption.Yes ? Ok : Fail,

                ConnectorDamageComments = ServiceGuideInnerInspectionViewModel.ConnectorsComment ?? NoComment,

                DirtStatus = ServiceGuideInnerInspectionViewModel.Clean is null
                ? NA
                : ServiceGuideInnerInspectionViewModel.Clean == YesNoOption.Yes ? Ok : Fail,

                DirtComments = ServiceGuideInnerInspectionViewModel.CannonDirtyComment ?? NoComment,

                TamperTestStatus = ServiceGuideTamperViewModel.TestPerformed is null
                ? NA
                : ServiceGuideTamperViewModel.TestPerformed == YesNoOption.Yes ? Yes : No,

                TamperTestComments = ServiceGuideTamperViewModel.Comment ?? NoComment,

                InputTestStatus = ServiceGuideInputTestViewModel.TestPerformed is null
                ? NA
                : ServiceGuideInputTestViewModel.TestPerformed == YesNoOption.Yes ? Yes : No,

                InputTestComments = ServiceGuideInputTestViewModel.Comment ?? NoComment,

                TestShotStatus = ServiceGuideTestShotViewModel.TestPerformed ? Yes : No,

                TestShotComments = ServiceGuideTestShotViewModel.Comment ?? NoComment,

                FluidLeakComments = ServiceGuideFluidViewModel.FluidLeakComment ?? NoComment,

                FluidLeakStatus = ServiceGuideFluidViewModel.FluidLeakOk is null
                ? NA
                : ServiceGuideFluidViewModel.FluidLeakOk == YesNoOption.Yes ? Ok : Fail,

                FluidLevelStatus = ServiceGuideFluidViewModel.FluidLevelOk is null
                ? NA
                : ServiceGuideFluidViewModel.FluidLevelOk == YesNoOption.Yes ? Ok : Fail,

                FluidLevelComments = ServiceGuideFluidViewModel.FluidLevelComment ?? NoComment,

                FluidShotsLeft = ServiceGuideFluidViewModel.FluidReadingViewModel.ShotsLeft?.ToString() ?? "?",

                FluidChangedStatus = ServiceGuideFluidViewModel.ContainerChanged is null
                ? NA
                : ServiceGuideFluidViewModel.ContainerChanged == YesNoOption.Yes ? Yes : No,

                FluidChangedComments = ServiceGuideFluidViewModel.ContainerChangedComment ?? NoComment,

                BatteryHealthStatus = ServiceGuideBatteryViewModel.BatteryReadingViewModel.BatteryStatus ?? NA,

                BatteryChangedComments = ServiceGuideBatteryViewModel.BatteryChangedComment ?? NoComment,

                BatteryChangedStatus = ServiceGuideBatteryViewModel.BatteryChanged is null
                ? NA
                : ServiceGuideBatteryViewModel.BatteryChanged == YesNoOption.Yes ? Yes : No,

                DeviceErrors = string.Join(", ", device.Errors),

                DeviceErrorsComments = ServiceGuideErrorsView.Comment ?? NoComment
            };
        }

        /// <summary>
        /// Adds battery and fluid service-date commands on top of whatever the base stores. Both
        /// commands carry the same timestamp and serial number.
        /// </summary>
        protected override void StoreServiceDates(Device device, DateTimeOffset now)
        {
            // The base dates are stored first, so the extra commands are queued after them.
            base.StoreServiceDates(device, now);

            // Only an explicit Yes queues a command; No or an unanswered (null) question queues
            // nothing.
            if (ServiceGuideBatteryViewModel.BatteryChanged == YesNoOption.Yes)
            {
                var command = new ServiceDateCommand(device.SerialNumber, now, ServiceDateType.Battery);
                deviceManager.QueueCommand(command);
            }

            // Independent of the battery check, so one visit can queue both commands, battery
            // first.
            if (ServiceGuideFluidViewModel.ContainerChanged == YesNoOption.Yes)
            {
                var command = new ServiceDateCommand(device.SerialNumber, now, ServiceDateType.Fluid);
                deviceManager.QueueCommand(command);
            }
        }

        /// <summary>
        /// Base reset runs first, then each step's own answers are cleared so the next run of the
        /// guide starts empty.
        /// </summary>
        protected override void ResetGuide()
        {
            base.ResetGuide();
            // The service mode step is not among the steps reset here.
            ServiceGuideOuterInspectionViewModel.Reset();
            ServiceGuideInnerInspectionViewModel.Reset();
            ServiceGuideErrorsView.Reset();
            ServiceGuideTamperViewModel.Reset();
            ServiceGuideInputTestViewModel.Reset();
            ServiceGuideTestShotViewModel.Reset();
            ServiceGuideFluidViewModel.Reset();
            ServiceGuideBatteryViewModel.Reset();
            CompanyInfoGuideViewModel.Reset();
        }
    }
}
