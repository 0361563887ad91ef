/*
 * Builds no reports. Each of the three overloads, one per report type, returns a completed task
 * holding an empty string.
 */
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class ReportWriterServiceStub : IReportWriterService
{
    /// <inheritdoc/>
    public Task<string> BuildReport(PcModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
    {
        // The task completes synchronously, and the template stream is neither read nor disposed.
        return Task.FromResult("");
    }

    /// <inheritdoc/>
    public Task<string> BuildReport(DipModeInstallationReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
    {
        return Task.FromResult("");
    }

    /// <inheritdoc/>
    public Task<string> BuildReport(ServiceReport report, Stream htmlTemplate, string serialNumber, DateTime reportDate)
    {
        return Task.FromResult("");
    }
}
