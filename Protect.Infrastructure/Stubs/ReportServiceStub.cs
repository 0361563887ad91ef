/*
 * Has no reports: the directory property stays null, every serial number gets an empty list, and
 * every generated report path is an empty string.
 */
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class ReportServiceStub : IReportService
{
    /// <inheritdoc/>
    public string ReportsDirPath { get; }
    
    /// <inheritdoc/>
    public List<Report> GetReports(string serialNumber)
    {
        return new List<Report>();
    }
    
    /// <inheritdoc/>
    public string GenerateReportFilePath(ReportType type, DateTime dateTime, string serialNumber)
    {
        return "";
    }
}
