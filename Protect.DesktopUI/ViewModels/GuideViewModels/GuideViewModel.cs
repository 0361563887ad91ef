/*
 * Base class for a step-by-step guide: it moves through a linked list of step view models, then
 * builds a report and records a service date when the guide is finished. Subclasses fill `steps`,
 * supply the guide type and map the device to a report object. Each device change calls
 * ResetGuide, which selects the first step and refreshes the instructions panel. When the guide is
 * completed, the report is generated on the UI dispatcher. After that, the service date command is
 * queued, GuideCompleteEvent is raised and the guide is reset.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.Media.Imaging;
using Protect.Architecture.Commands.Enums;
using Protect.Architecture.Configuration;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;
using Microsoft.Extensions.Logging;
using Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Commands;
using Material.Styles;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Protect.DesktopUI.ViewModels.GuideViewModels
{
    public abstract class GuideViewModel : DeviceEventsViewModelBase
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IReportWriterService reportWriterService;
        private readonly IReportsSettings reportsSettings;
        private readonly IAssetLoader assetLoader;
        private readonly ILogger logger;
        private bool generatingReport;
        /// <summary>
        /// Node of the step that is currently selected. It stays null until ResetGuide runs, and
        /// Next, Back and ToggleGuideInstructions allow for that null.
        /// </summary>
        protected LinkedListNode<IStepperViewModel>? currentNode;
        protected IDeviceManager deviceManager;
        /// <summary>
        /// Chooses which report type and template GenerateReport uses. MapReport must return the
        /// matching report class, or the cast in GenerateReport throws.
        /// </summary>
        protected abstract GuideType GuideType { get; }
        protected abstract void InitializeSteps();
        protected abstract void SetStepNumbers();
        protected abstract Object MapReport(Device device, DateTime now);
        protected readonly LinkedList<IStepperViewModel> steps = new();

        protected GuideViewModel(
            Type subscriberType,
            IDeviceViewModel deviceViewModel,
            IDeviceManager deviceManager,
            IGuideInstructionsViewModel guideInstructionsViewModel,
            IReportWriterService reportWriterService,
            IReportsSettings reportsSettings,
            IAssetLoader assetLoader,
            ILogger logger)
            : base(subscriberType, deviceViewModel)
        {
            GuideInstructionsViewModel = guideInstructionsViewModel;
            this.deviceViewModel = deviceViewModel;
            this.reportWriterService = reportWriterService;
            this.reportsSettings = reportsSettings;
            this.assetLoader = assetLoader;
            this.logger = logger;
            this.deviceManager = deviceManager;
        }

        public event EventHandler GuideCompleteEvent;

        public IGuideInstructionsViewModel GuideInstructionsViewModel { get; }

        /// <summary>
        /// Raises change notification, so the view can react while a report is being built.
        /// </summary>
        public bool GeneratingReport
        {
            get => generatingReport;
            protected set => this.RaiseAndSetIfChanged(ref generatingReport, value);
        }

        /// <summary>
        /// Needs at least one step: `steps.First!` throws when the list is empty. The first step is
        /// selected and all the others are cleared before the current node is set. This keeps
        /// exactly one step selected.
        /// </summary>
        protected virtual void ResetGuide()
        {
            steps.First!.Value.IsSelected = true;

            for (var i = 1; i < steps.Count; i++)
            {
                steps.ElementAt(i).IsSelected = false;
            }

            currentNode = steps.First;
            // Subclass hooks run after currentNode points at the first step, and before the
            // instructions are refreshed for that step.
            InitializeSteps();
            SetStepNumbers();

            ToggleGuideInstructions();
        }

        protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            base.OnDeviceChanged(sender, e);
            // Any switch to another device makes the guide start over from the first step.
            ResetGuide();
        }

        /// <summary>
        /// Queues a Service-type date command for the device's serial number. Subclasses can
        /// override it to store other dates.
        /// </summary>
        protected virtual void StoreServiceDates(Device device, DateTimeOffset now)
        {
            var serviceDateCommand = new ServiceDateCommand(device.SerialNumber, now, ServiceDateType.Service);

            deviceManager.QueueCommand(serviceDateCommand);
        }

        protected void CompleteGuide(object sender, System.EventArgs e)
        {
            // Set before any work is scheduled, and cleared in `finally`, so it also returns to
            // false on the null-serial return and on exceptions.
            GeneratingReport = true;
            //Immediately show the snackbar and delay the task to make the UI responsive when showing it
            Dispatcher.UIThread.Post(() => SnackbarHost.Post(Localizer.Instance["GeneratingReport"]),
                DispatcherPriority.Normal);

            // Runs at Background priority, below the Normal-priority snackbar post above it.
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    var device = deviceViewModel.SelectedDevice;

                    // Catches both a missing device and a device with no serial number, because
                    // the serial is passed to BuildReport and to the service date command.
                    if (device?.SerialNumber == null)
                    {
                        logger.LogError(
                            "Failed generating report. Serial number for selected device was null.");
                        SnackbarHost.Post(
                            $"{Localizer.Instance["ReportGenerateFailed"]}\n{Localizer.Instance["SeeLog"]}");
                        return;
                    }

                    // The steps run in order. If GenerateReport throws, no service date is stored,
                    // the event is not raised and the guide is not reset.
                    await GenerateReport(device);

                    StoreServiceDates(device, DateTimeOffset.Now);


                    GuideCompleteEvent?.Invoke(this, System.EventArgs.Empty);

                    ResetGuide();

                    SnackbarHost.Post(Localizer.Instance["ReportGenerated"]);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error happened while generating report.");
                    SnackbarHost.Post(
                        Localizer.Instance["ReportGenerateFailed"]);
                }
                finally
                {
                    GeneratingReport = false;
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 
        /// Mapping logic is in the GuideViewModel at the
        /// moment since we don't have any other place to put it.
        /// The logic should be moveable to ReportHandlerBase when it
        /// gets its own database.
        /// 
        /// </summary>
        protected async Task GenerateReport(Device device)
        {
            // One timestamp is used for both mapping and building, so the report content and the
            // output agree on the same time.
            var now = DateTime.Now;

            // A GuideType outside these three cases writes no report and throws nothing.
            switch (GuideType)
            {
                case GuideType.InstallationPcMode:
                {
                    PcModeInstallationReport report = (PcModeInstallationReport)MapReport(device, now);

                    // The template stream is opened from the configured resource path. It is
                    // disposed asynchronously when its case block ends, after BuildReport has
                    // finished.
                    await using Stream template =
                        assetLoader.Open(new Uri(reportsSettings.InstallationReportPcModeTemplateResourcePath));

                    await reportWriterService.BuildReport(report, template, device.SerialNumber, now);

                    break;
                }

                case GuideType.InstallationDipSwitchMode:
                {
                    DipModeInstallationReport report = (DipModeInstallationReport)MapReport(device, now);

                    await using Stream template =
                        assetLoader.Open(new Uri(reportsSettings.InstallationReportDipModeTemplateResourcePath));

                    await reportWriterService.BuildReport(report, template, device.SerialNumber, now);

                    break;
                }

                case GuideType.Service:
                {
                    ServiceReport report = (ServiceReport)MapReport(device, now);

                    await using Stream template =
                        assetLoader.Open(new Uri(reportsSettings.ServiceReportTemplateResourcePath));

                    await reportWriterService.BuildReport(report, template, device.SerialNumber, now);

                    break;
                }
            }
        }

        /// <summary>
        /// At the last step, or before ResetGuide has run, the selection stays the same, but the
        /// instructions are still refreshed.
        /// </summary>
        protected void Next(object sender, System.EventArgs e)
        {
            if (currentNode?.Next != null)
            {
                currentNode.Value.IsSelected = false;
                // The old step is deselected before the next one is selected, so only one step is
                // selected at any time.
                currentNode.Next.Value.IsSelected = true;
                currentNode = currentNode.Next;
            }

            ToggleGuideInstructions();
        }

        /// <summary>
        /// Mirror of Next: at the first step nothing moves, and the instructions are still
        /// refreshed.
        /// </summary>
        protected void Back(object sender, System.EventArgs e)
        {
            if (currentNode?.Previous != null)
            {
                currentNode.Value.IsSelected = false;
                currentNode.Previous.Value.IsSelected = true;
                currentNode = currentNode.Previous;
            }

            ToggleGuideInstructions();
        }

        public void ToggleGuideInstructions()
        {
            // Passes null when no current node exists yet.
            GuideInstructionsViewModel.ToggleGuideInstructions(currentNode?.Value);
        }
    }
}
