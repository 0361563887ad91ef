/*
 * Three BuildReport overloads, one per report model. Each reads an HTML template from a Stream and
 * asynchronously returns a string; the compile-time type of the report picks the overload.
 */
using Protect.Architecture.Models.Reports;

namespace Protect.Architecture.Services;

public interface IReportWriterService
{
    Task<string> BuildReport(PcModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate);
    Task<string> BuildReport(DipModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate);
    Task<string> BuildReport(ServiceReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate);
}
