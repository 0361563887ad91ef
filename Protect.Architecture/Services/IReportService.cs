/*
 * Lists reports by serial number, builds a file path from report type, timestamp and serial
 * number, and exposes a reports directory path.
 */
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Services;

public interface IReportService
{
    string ReportsDirPath { get; }
    List<Report> GetReports(string serialNumber);
    string GenerateReportFilePath(ReportType type, DateTime dateTime, string serialNumber);
}
