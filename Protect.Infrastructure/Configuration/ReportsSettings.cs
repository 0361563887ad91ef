/*
 * Immutable holder for three report template resource paths: one for service reports and two for
 * installation reports, split between PC mode and DIP mode.
 */
using Protect.Architecture.Configuration;

namespace Protect.Infrastructure.Configuration
{
    public class ReportsSettings : IReportsSettings
    {
        public ReportsSettings(string serviceReportTemplateResourcePath, string installationReportPcModeTemplateResourcePath, string installationReportDipModeTemplateResourcePath)
        {
            // Each path is stored unchanged; nothing here checks that the resource exists.
            ServiceReportTemplateResourcePath = serviceReportTemplateResourcePath;
            InstallationReportPcModeTemplateResourcePath = installationReportPcModeTemplateResourcePath;
            InstallationReportDipModeTemplateResourcePath = installationReportDipModeTemplateResourcePath;
        }
        public string ServiceReportTemplateResourcePath { get; }
        public string InstallationReportPcModeTemplateResourcePath { get; }
        public string InstallationReportDipModeTemplateResourcePath { get; }
    }
}
