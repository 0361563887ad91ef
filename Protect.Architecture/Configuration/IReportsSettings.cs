/*
 * Supplies resource paths for three report templates: a service report, a PC mode installation
 * report and a dip mode installation report.
 */
namespace Protect.Architecture.Configuration;

/// <summary>
/// Reports settings interface
/// </summary>
public interface IReportsSettings
{
    string ServiceReportTemplateResourcePath { get; }

    string InstallationReportPcModeTemplateResourcePath { get; }

    string InstallationReportDipModeTemplateResourcePath { get; }
}
