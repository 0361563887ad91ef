using HtmlAgilityPack;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;
using SelectPdf;
using System.Net;
using System.Text;

namespace Protect.Infrastructure.Services
{
    public class ReportWriterService : IReportWriterService
    {
        private readonly IReportService reportService;
        private readonly ILogger<ReportWriterService> logger;

        public ReportWriterService(
            IReportService reportService,
            ILogger<ReportWriterService> logger)
        {
            this.reportService = reportService;
            this.logger = logger;
        }

        /// <summary>
        /// Fills the template with the PC-mode installation values and returns the path of the
        /// saved PDF.
        /// </summary>
        public async Task<string> BuildReport(PcModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
        {
            var reportMap = BuildStringReplaceMap(report);
            return await GeneratePdfReport(reportMap, ReportType.Installation, htmlTemplate, serialNumber, reportDate);
        }

        public async Task<string> BuildReport(DipModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
        {
            var reportMap = BuildStringReplaceMap(report);
            return await GeneratePdfReport(reportMap, ReportType.Installation, htmlTemplate, serialNumber, reportDate);
        }

        /// <summary>
        /// Service reports use their own placeholder set and the Service report type, which the
        /// report service may use to pick a different path.
        /// </summary>
        public async Task<string> BuildReport(ServiceReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
        {
            var reportMap = BuildStringReplaceMap(report);
            return await GeneratePdfReport(reportMap, ReportType.Service, htmlTemplate, serialNumber, reportDate);
        }

        /// <summary>
        /// Replaces placeholders in every text node of the template, converts the result to PDF and
        /// saves it under the path from the report service.
        /// </summary>
        private async Task<string> GeneratePdfReport(
            Dictionary<string, string> replaceMap,
            ReportType reportType,
            Stream htmlTemplate,
            string serialNumber,
            DateTime reportDate)
        {
            var htmlDoc = new HtmlDocument();
            // Code page 1252 is not built into .NET 6; the provider must be registered before
            // GetEncoding(1252) or that call throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var enc = Encoding.GetEncoding(1252);
            // Templates are read as Windows-1252, so they must be saved in that encoding or
            // non-ASCII characters are misread.
            htmlDoc.Load(htmlTemplate, enc);
            var allTextNodes = htmlDoc.DocumentNode.Descendants().Where(node => node.Name == "#text");
            foreach (var htmlNode in allTextNodes)
            {
                // A text node whose whole content is a placeholder is swapped in one step;
                // HTML-encoding keeps values such as "<" or "&" from becoming markup.
                if (replaceMap.TryGetValue(htmlNode.InnerHtml, out var replaceText))
                {
                    htmlNode.InnerHtml = WebUtility.HtmlEncode(replaceText);
                }
                else
                {
                    // Otherwise placeholders embedded in longer text are replaced, but only their
                    // first occurrence in the node; a second "#PCB_SN" in the same node stays as
                    // it is.
                    foreach (var (key, value) in replaceMap.OrderByDescending(x => x.Key.Length))
                    {
                        // Keys are matched as plain substrings, the longest first, so "#FIRE_DELAY"
                        // is not taken out of "#FIRE_DELAY_SECONDS".
                        if (htmlNode.InnerHtml.Contains(key))
                        {
                            var index = htmlNode.InnerHtml.IndexOf(key, StringComparison.Ordinal);
                            // Each replacement is written back before the next key is checked, so
                            // later keys search the already encoded text.
                            htmlNode.InnerHtml = htmlNode.InnerHtml
                                .Remove(index, key.Length)
                                .Insert(index, WebUtility.HtmlEncode(value));
                        }
                    }
                }
            }

            var converter = new HtmlToPdf();
            PdfDocument pdfDocument = null;
            // Conversion runs off the calling thread. A conversion error is logged here and leaves
            // pdfDocument null, and the check below turns that into an exception.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    pdfDocument = converter.ConvertHtmlString(htmlDoc.DocumentNode.OuterHtml);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error occurred while converting html to pdf.");
                }

                return;
            });
            // Callers get an exception rather than a path when conversion failed; nothing is
            // written to disk in that case.
            if (pdfDocument == null)
            {
                throw new NullReferenceException("Failed to convert html to PDF. pdfDocument was null.");
            }

            var filename = reportService.GenerateReportFilePath(reportType, reportDate, serialNumber);
            // The generated path may point into a folder that does not exist yet; CreateDirectory
            // does nothing if it already exists.
            Directory.CreateDirectory(new FileInfo(filename).DirectoryName!);
            try
            {
                pdfDocument.Save(filename);
            }
            finally
            {
                pdfDocument.Close();
            }
            return filename;
        }

        /// <summary>
        /// Null fields get no entry, so their placeholder text stays visible in the PDF. Each key
        /// appears once; a repeated key would make AddIfNotNull throw.
        /// </summary>
        private static Dictionary<string, string> BuildStringReplaceMap(ServiceReport report)
        {
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, "#MACHINE_TYPE", report.MachineType);
            AddIfNotNull(reportMap, "#PCB_SN", report.PcbSn);
            AddIfNotNull(reportMap, "#PCB_VERSION", report.PcbVersion);
            AddIfNotNull(reportMap, "#FIRMWARE_VERSION", report.FirmwareVersion);
            AddIfNotNull(reportMap, "#MACHINE_ID_1", report.MachineId1);
            AddIfNotNull(reportMap, "#MACHINE_ID_2", report.MachineId2);
            AddIfNotNull(reportMap, "#MACHINE_ID_3", report.MachineId3);
            AddIfNotNull(reportMap, "#MACHINE_ID_4", report.MachineId4);
            AddIfNotNull(reportMap, "#NOZZLE_FREE_COMMENTS", report.NozzleFreeComment);
            AddIfNotNull(reportMap, "#NOZZLE_FREE_STATUS", report.NozzleFreeStatus);
            AddIfNotNull(reportMap, "#OVERALL_STATUS", report.OverallStatus);
            AddIfNotNull(reportMap, "#OUTSIDE_FREE_COMMENTS", report.OutsideFreeComments);
            AddIfNotNull(reportMap, "#WIRECONN_STATUS", report.WireConnStatus);
            AddIfNotNull(reportMap, "#WIRECONN_COMMENTS", report.WireConnComments);
            AddIfNotNull(reportMap, "#WIREDAMAGE_STATUS", report.WireDamageStatus);
            AddIfNotNull(reportMap, "#WIREDAMAGE_COMMENTS", report.WireDamageComments);
            AddIfNotNull(reportMap, "#CONNECTORDAMAGE_STATUS", report.ConnectorDamageStatus);
            AddIfNotNull(reportMap, "#CONNECTORDAMAGE_COMMENTS", report.ConnectorDamageComments);
            AddIfNotNull(reportMap, "#DIRT_STATUS", report.DirtStatus);
            AddIfNotNull(reportMap, "#DIRT_COMMENTS", report.DirtComments);
            AddIfNotNull(reportMap, "#FLUIDLEAK_STATUS", report.FluidLeakStatus);
            AddIfNotNull(reportMap, "#FLUIDLEAK_COMMENTS", report.FluidLeakComments);
            AddIfNotNull(reportMap, "#FLUIDLEVEL_STATUS", report.FluidLevelStatus);
            AddIfNotNull(reportMap, "#FLUIDLEVEL_COMMENTS", report.FluidLevelComments);
            AddIfNotNull(reportMap, "#FLUIDLEVEL_SHOTS_LEFT", report.FluidShotsLeft);
            AddIfNotNull(reportMap, "#FLUIDCHANGED_STATUS", report.FluidChangedStatus);
            AddIfNotNull(reportMap, "#FLUIDCHANGED_COMMENTS", report.FluidChangedComments);
            AddIfNotNull(reportMap, "#BATTERYHEALTH_STATUS", report.BatteryHealthStatus);
            AddIfNotNull(reportMap, "#BATTERYCHANGED_COMMENTS", report.BatteryChangedComments);
            AddIfNotNull(reportMap, "#BATTERYCHANGED_STATUS", report.BatteryChangedStatus);
            AddIfNotNull(reportMap, "#TAMPERTEST_STATUS", report.TamperTestStatus);
            AddIfNotNull(reportMap, "#TAMPERTEST_COMMENTS", report.TamperTestComments);
            AddIfNotNull(reportMap, "#INPUTTEST_STATUS", report.InputTestStatus);
            AddIfNotNull(reportMap, "#INPUTTEST_COMMENTS", report.InputTestComments);
            AddIfNotNull(reportMap, "#TESTSHOT_STATUS", report.TestShotStatus);
            AddIfNotNull(reportMap, "#TESTSHOT_COMMENTS", report.TestShotComments);
            AddIfNotNull(reportMap, "#DEVICE_ERRORS", report.DeviceErrors);
            AddIfNotNull(reportMap, "#DEVICE_ERRORS_COMMENTS", report.DeviceErrorsComments);
            AddIfNotNull(reportMap, "#SERVICE_DATE", report.ServiceDate);
            AddIfNotNull(reportMap, "#SERVICE_TIME", report.ServiceTime);
            AddIfNotNull(reportMap, "#INSTALLER_COMPANY", report.InstallerCompany);
            AddIfNotNull(reportMap, "#ALARM_TECHNICIAN", report.AlarmTechnician);

            return reportMap;
        }

        private static Dictionary<string, string> BuildStringReplaceMap(PcModeInstallationReport report)
        {
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, "#MACHINE_TYPE", report.MachineType);
            AddIfNotNull(reportMap, "#PCB_SN", report.PcbSn);
            AddIfNotNull(reportMap, "#PCB_VERSION", report.PcbVersion);
            AddIfNotNull(reportMap, "#FIRMWARE_VERSION", report.FirmwareVersion);
            AddIfNotNull(reportMap, "#MACHINE_ID_1", report.MachineId1);
            AddIfNotNull(reportMap, "#MACHINE_ID_2", report.MachineId2);
            AddIfNotNull(reportMap, "#MACHINE_ID_3", report.MachineId3);
            AddIfNotNull(reportMap, "#MACHINE_ID_4", report.MachineId4);
            AddIfNotNull(reportMap, "#FOG_CONFIG_AMOUNT", report.FogConfigAmount);
            AddIfNotNull(reportMap, "#FOG_CONFIG_VISIBILITY", report.FogConfigVisibility);
            AddIfNotNull(reportMap, "#MANDATORY_TRIGGERS", report.MandatoryTriggers);
            AddIfNotNull(reportMap, "#PULSE_TIME", report.PulseTime);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_1_TYPE", report.OptionalShot1Type);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_1_TRIGGER", report.OptionalShot1Trigger);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_2_TYPE", report.OptionalShot2Type);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_2_TRIGGER", report.OptionalShot2Trigger);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_3_TYPE", report.OptionalShot3Type);
            AddIfNotNull(reportMap, "#OPTIONAL_SHOT_3_TRIGGER", report.OptionalShot3Trigger);
            AddIfNotNull(reportMap, "#PRIMARY_TRIGGER_LEVEL", report.PrimaryTriggerLevel);
            AddIfNotNull(reportMap, "#SECONDARY_TRIGGER_LEVEL", report.SecondaryTriggerLevel);
            AddIfNotNull(reportMap, "#AUX_TRIGGER_LEVEL", report.AuxTriggerLevel);
            AddIfNotNull(reportMap, "#FIRE_TRIGGER_LEVEL", report.FireTriggerLevel);
            AddIfNotNull(reportMap, "#TAMPER_TRIGGER_LEVEL", report.TamperTriggerLevel);
            AddIfNotNull(reportMap, "#FIRE_DELAY", report.FireDelay);
            AddIfNotNull(reportMap, "#FIRE_DELAY_SECONDS", report.FireDelaySeconds);
            AddIfNotNull(reportMap, "#HEAT_DISABLE", report.HeatDisable);
            AddIfNotNull(reportMap, "#HEAT_DISABLE_LEVEL", report.HeatDisableLevel);
            AddIfNotNull(reportMap, "#BUZZER", report.Buzzer);
            AddIfNotNull(reportMap, "#VISIBILITYTEST_STATUS", report.VisibilityTestPerformed);
            AddIfNotNull(reportMap, "#VISIBILITYTEST_COMMENTS", report.VisibilityTestComments);
            AddIfNotNull(reportMap, "#SERVICE_DATE", report.ServiceDate);
            AddIfNotNull(reportMap, "#SERVICE_TIME", report.ServiceTime);
            AddIfNotNull(reportMap, "#INSTALLER_COMPANY", report.InstallerCompany);
            AddIfNotNull(reportMap, "#ALARM_TECHNICIAN", report.AlarmTechnician);

            return reportMap;
        }

        /// <summary>
        /// The DIP-mode map has fewer keys than the PC-mode one, so a shared template would show
        /// the PC-only placeholders unreplaced.
        /// </summary>
        private static Dictionary<string, string> BuildStringReplaceMap(DipModeInstallationReport report)
        {
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, "#MACHINE_TYPE", report.MachineType);
            AddIfNotNull(reportMap, "#PCB_SN", report.PcbSn);
            AddIfNotNull(reportMap, "#PCB_VERSION", report.PcbVersion);
            AddIfNotNull(reportMap, "#FIRMWARE_VERSION", report.FirmwareVersion);
            AddIfNotNull(reportMap, "#MACHINE_ID_1", report.MachineId1);
            AddIfNotNull(reportMap, "#MACHINE_ID_2", report.MachineId2);
            AddIfNotNull(reportMap, "#MACHINE_ID_3", report.MachineId3);
            AddIfNotNull(reportMap, "#MACHINE_ID_4", report.MachineId4);
            AddIfNotNull(reportMap, "#FOG_CONFIG_AMOUNT", report.FogConfigAmount);
            AddIfNotNull(reportMap, "#FOG_CONFIG_VISIBILITY", report.FogConfigVisibility);
            AddIfNotNull(reportMap, "#PRIMARY_TRIGGER_LEVEL", report.PrimaryTriggerLevel);
            AddIfNotNull(reportMap, "#SECONDARY_TRIGGER_LEVEL", report.SecondaryTriggerLevel);
            AddIfNotNull(reportMap, "#AUX_TRIGGER_LEVEL", report.AuxTriggerLevel);
            AddIfNotNull(reportMap, "#FIRE_DELAY", report.FireDelay);
            AddIfNotNull(reportMap, "#HEAT_DISABLE", report.HeatDisable);
            AddIfNotNull(reportMap, "#BUZZER", report.Buzzer);
            AddIfNotNull(reportMap, "#VISIBILITYTEST_STATUS", report.VisibilityTestPerformed);
            AddIfNotNull(reportMap, "#VISIBILITYTEST_COMMENTS", report.VisibilityTestComments);
            AddIfNotNull(reportMap, "#SERVICE_DATE", report.ServiceDate);
            AddIfNotNull(reportMap, "#SERVICE_TIME", report.ServiceTime);
            AddIfNotNull(reportMap, "#INSTALLER_COMPANY", report.InstallerCompany);
            AddIfNotNull(reportMap, "#ALARM_TECHNICIAN", report.AlarmTechnician);

            return reportMap;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each placeholder may be added only once per
        /// map.
        /// </summary>
        private static void AddIfNotNull(IDictionary<string, string> map, string key, string value)
        {
            if (value == null)
            {
                return;
            }

            map.Add(key, value);
        }
    }
}
