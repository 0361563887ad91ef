/*
 * Fills an HTML report template with values from one of three report models and saves it as a PDF,
 * returning the saved file's path. Each public BuildReport overload flattens its model into a
 * placeholder-to-value map and hands it to GeneratePdfReport with a report type. GeneratePdfReport
 * then loads the template, rewrites the matching text nodes, converts the markup with SelectPdf
 * and saves the PDF where IReportService says. The only state kept between calls is the two
 * injected services, so calls do not depend on each other.
 */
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
        /// <summary>
        /// Used only to get the output file path; the report type, date and serial number passed to
        /// BuildReport reach it unchanged.
        /// </summary>
        private readonly IReportService reportService;
        /// <summary>
        /// Only conversion failures are logged; load, save and directory errors propagate to the
        /// caller without a log entry here.
        /// </summary>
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

        /// <summary>
        /// DIP-mode reports share ReportType.Installation with PC-mode ones, so the report service
        /// gets the same arguments for both and cannot tell them apart by type.
        /// </summary>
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
            // A fresh document per call, so placeholder rewrites never leak into a later report
            // even when the same template stream content is reused.
            var htmlDoc = new HtmlDocument();
            // Code page 1252 is not built into .NET 6; the provider must be registered before
            // GetEncoding(1252) or that call throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var enc = Encoding.GetEncoding(1252);
            // Templates are read as Windows-1252, so they must be saved in that encoding or
            // non-ASCII characters are misread.
            htmlDoc.Load(htmlTemplate, enc);
            // Only "#text" nodes are visited, so a placeholder written inside an attribute value
            // or an HTML comment is left untouched in the PDF.
            var allTextNodes = htmlDoc.DocumentNode.Descendants().Where(node => node.Name == "#text");
            // Node contents are rewritten while the lazy Descendants sequence is enumerated; text
            // nodes have no children, so the set of nodes walked stays the same.
            foreach (var htmlNode in allTextNodes)
            {
                // A text node whose whole content is a placeholder is swapped in one step;
                // HTML-encoding keeps values such as "<" or "&" from becoming markup.
                if (replaceMap.TryGetValue(htmlNode.InnerHtml, out var replaceText))
                {
                    // For example, a value of "A & B" is stored as "A &amp; B" and renders as "A &
                    // B" in the PDF.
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
                            // Contains and IndexOf here both compare ordinally, so whenever
                            // Contains is true the index is a valid start position, never -1.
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

            // The converter runs with default SelectPdf options; page size, margins and
            // orientation are whatever the library defaults to.
            var converter = new HtmlToPdf();
            // Stays null unless conversion succeeds, which is what the check after the task relies
            // on.
            PdfDocument pdfDocument = null;
            // Conversion runs off the calling thread. A conversion error is logged here and leaves
            // pdfDocument null, and the check below turns that into an exception.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // OuterHtml of the root node serializes the whole edited document, including
                    // any placeholders that had no map entry.
                    pdfDocument = converter.ConvertHtmlString(htmlDoc.DocumentNode.OuterHtml);
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown, so the awaited task completes normally and
                    // the failure shows up only as a null pdfDocument.
                    logger.LogError(ex, "Error occurred while converting html to pdf.");
                }

                return;
            });
            // Callers get an exception rather than a path when conversion failed; nothing is
            // written to disk in that case.
            if (pdfDocument == null)
            {
                // A deliberate NullReferenceException: callers must catch it to handle a failed
                // conversion, and the original cause is available only in the log.
                throw new NullReferenceException("Failed to convert html to PDF. pdfDocument was null.");
            }

            // The path is taken only after a successful conversion, so a failed conversion never
            // asks the report service for a file name.
            var filename = reportService.GenerateReportFilePath(reportType, reportDate, serialNumber);
            // The generated path may point into a folder that does not exist yet; CreateDirectory
            // does nothing if it already exists.
            Directory.CreateDirectory(new FileInfo(filename).DirectoryName!);
            // If Save throws, the exception reaches the caller, no path is returned, and the
            // finally block still closes the document.
            try
            {
                pdfDocument.Save(filename);
            }
            finally
            {
                // Closing releases the SelectPdf document; it is not used again after this point.
                pdfDocument.Close();
            }
            // Returns exactly the path the report service produced, so callers can open or send
            // the file.
            return filename;
        }

        /// <summary>
        /// Null fields get no entry, so their placeholder text stays visible in the PDF. Each key
        /// appears once; a repeated key would make AddIfNotNull throw.
        /// </summary>
        private static Dictionary<string, string> BuildStringReplaceMap(ServiceReport report)
        {
            // Replacement order is not set by the order of adds here; GeneratePdfReport sorts the
            // keys by length before matching.
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, ServiceReportStringKeys.MachineType, report.MachineType);
            AddIfNotNull(reportMap, ServiceReportStringKeys.PcbSn, report.PcbSn);
            AddIfNotNull(reportMap, ServiceReportStringKeys.PcbVersion, report.PcbVersion);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FirmwareVersion, report.FirmwareVersion);
            AddIfNotNull(reportMap, ServiceReportStringKeys.MachineId1, report.MachineId1);
            AddIfNotNull(reportMap, ServiceReportStringKeys.MachineId2, report.MachineId2);
            AddIfNotNull(reportMap, ServiceReportStringKeys.MachineId3, report.MachineId3);
            AddIfNotNull(reportMap, ServiceReportStringKeys.MachineId4, report.MachineId4);
            AddIfNotNull(reportMap, ServiceReportStringKeys.NozzleFreeComment, report.NozzleFreeComment);
            AddIfNotNull(reportMap, ServiceReportStringKeys.NozzleFreeStatus, report.NozzleFreeStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.OverallStatus, report.OverallStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.OutsideFreeComments, report.OutsideFreeComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.WireConnStatus, report.WireConnStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.WireConnComments, report.WireConnComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.WireDamageStatus, report.WireDamageStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.WireDamageComments, report.WireDamageComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.ConnectorDamageStatus, report.ConnectorDamageStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.ConnectorDamageComments, report.ConnectorDamageComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.DirtStatus, report.DirtStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.DirtComments, report.DirtComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidLeakStatus, report.FluidLeakStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidLeakComments, report.FluidLeakComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidLevelStatus, report.FluidLevelStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidLevelComments, report.FluidLevelComments);
            // Every value, counts included, must already be a string, because AddIfNotNull only
            // takes strings.
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidShotsLeft, report.FluidShotsLeft);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidChangedStatus, report.FluidChangedStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.FluidChangedComments, report.FluidChangedComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.BatteryHealthStatus, report.BatteryHealthStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.BatteryChangedComments, report.BatteryChangedComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.BatteryChangedStatus, report.BatteryChangedStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.TamperTestStatus, report.TamperTestStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.TamperTestComments, report.TamperTestComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.InputTestStatus, report.InputTestStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.InputTestComments, report.InputTestComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.TestShotStatus, report.TestShotStatus);
            AddIfNotNull(reportMap, ServiceReportStringKeys.TestShotComments, report.TestShotComments);
            AddIfNotNull(reportMap, ServiceReportStringKeys.DeviceErrors, report.DeviceErrors);
            AddIfNotNull(reportMap, ServiceReportStringKeys.DeviceErrorsComments, report.DeviceErrorsComments);
            // The date and time shown in the PDF come from these report fields; the reportDate
            // argument to BuildReport affects only the file path.
            AddIfNotNull(reportMap, ServiceReportStringKeys.ServiceDate, report.ServiceDate);
            AddIfNotNull(reportMap, ServiceReportStringKeys.ServiceTime, report.ServiceTime);
            AddIfNotNull(reportMap, ServiceReportStringKeys.InstallerCompany, report.InstallerCompany);
            AddIfNotNull(reportMap, ServiceReportStringKeys.AlarmTechnician, report.AlarmTechnician);

            return reportMap;
        }

        private static Dictionary<string, string> BuildStringReplaceMap(PcModeInstallationReport report)
        {
            // Same null rule as the service map: a null field leaves its placeholder text visible.
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MachineType, report.MachineType);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.PcbSn, report.PcbSn);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.PcbVersion, report.PcbVersion);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FirmwareVersion, report.FirmwareVersion);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MachineId1, report.MachineId1);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MachineId2, report.MachineId2);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MachineId3, report.MachineId3);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MachineId4, report.MachineId4);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FogConfigAmount, report.FogConfigAmount);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FogConfigVisibility, report.FogConfigVisibility);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.MandatoryTriggers, report.MandatoryTriggers);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.PulseTime, report.PulseTime);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot1Type, report.OptionalShot1Type);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot1Trigger, report.OptionalShot1Trigger);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot2Type, report.OptionalShot2Type);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot2Trigger, report.OptionalShot2Trigger);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot3Type, report.OptionalShot3Type);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.OptionalShot3Trigger, report.OptionalShot3Trigger);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.PrimaryTriggerLevel, report.PrimaryTriggerLevel);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.SecondaryTriggerLevel, report.SecondaryTriggerLevel);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.AuxTriggerLevel, report.AuxTriggerLevel);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FireTriggerLevel, report.FireTriggerLevel);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.TamperTriggerLevel, report.TamperTriggerLevel);
            // Both FireDelay and FireDelaySeconds are mapped here; if one key is a prefix of the
            // other, correct output depends on the longest-first matching in GeneratePdfReport.
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FireDelay, report.FireDelay);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.FireDelaySeconds, report.FireDelaySeconds);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.HeatDisable, report.HeatDisable);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.HeatDisableLevel, report.HeatDisableLevel);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.Buzzer, report.Buzzer);
            // The VisibilityStatus placeholder is filled from VisibilityTestPerformed, so the key
            // name and the property name differ on purpose.
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.VisibilityStatus, report.VisibilityTestPerformed);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.VisibilityComments, report.VisibilityTestComments);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.ServiceDate, report.ServiceDate);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.ServiceTime, report.ServiceTime);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.InstallerCompany, report.InstallerCompany);
            AddIfNotNull(reportMap, PcModeInstallationReportStringKeys.AlarmTechnician, report.AlarmTechnician);

            return reportMap;
        }

        /// <summary>
        /// The DIP-mode map has fewer keys than the PC-mode one, so a shared template would show
        /// the PC-only placeholders unreplaced.
        /// </summary>
        private static Dictionary<string, string> BuildStringReplaceMap(DipModeInstallationReport report)
        {
            // Unlike the PC-mode map, this one has no MandatoryTriggers, PulseTime, optional shot,
            // Fire or Tamper trigger level, FireDelaySeconds or HeatDisableLevel entries.
            var reportMap = new Dictionary<string, string>();

            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.MachineType, report.MachineType);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.PcbSn, report.PcbSn);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.PcbVersion, report.PcbVersion);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.FirmwareVersion, report.FirmwareVersion);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.MachineId1, report.MachineId1);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.MachineId2, report.MachineId2);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.MachineId3, report.MachineId3);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.MachineId4, report.MachineId4);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.FogConfigAmount, report.FogConfigAmount);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.FogConfigVisibility, report.FogConfigVisibility);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.PrimaryTriggerLevel, report.PrimaryTriggerLevel);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.SecondaryTriggerLevel, report.SecondaryTriggerLevel);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.AuxTriggerLevel, report.AuxTriggerLevel);
            // Only FireDelay is mapped here, so no length-ordering issue with a seconds variant
            // arises in DIP mode.
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.FireDelay, report.FireDelay);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.HeatDisable, report.HeatDisable);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.Buzzer, report.Buzzer);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.VisibilityStatus, report.VisibilityTestPerformed);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.VisibilityComments, report.VisibilityTestComments);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.ServiceDate, report.ServiceDate);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.ServiceTime, report.ServiceTime);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.InstallerCompany, report.InstallerCompany);
            AddIfNotNull(reportMap, DipModeInstallationReportStringKeys.AlarmTechnician, report.AlarmTechnician);

            return reportMap;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each placeholder may be added only once per
        /// map.
        /// </summary>
        private static void AddIfNotNull(IDictionary<string, string> map, string key, string value)
        {
            // Only null is skipped; an empty string is still added, so its placeholder is replaced
            // with nothing and disappears from the PDF.
            if (value == null)
            {
                return;
            }

            // A repeated key throws ArgumentException, which would surface from BuildReport before
            // any template is read.
            map.Add(key, value);
        }
    }
}
