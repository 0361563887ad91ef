/*
 * Records a read-only report entry whose type, file path and timestamp are all fixed at
 * construction.
 */
using Protect.Architecture.Models.Enums;
using System;

namespace Protect.Architecture.Models;

public class Report(ReportType reportType, string path, DateTime dateTime)
{
    public ReportType ReportType { get; } = reportType;
    public string Path { get; } = path;
    public DateTime DateTime { get; } = dateTime;
}
