/*
 * Stores and lists PDF reports in a folder per device serial number under a Reports folder in the
 * user data directory. Each file name carries the report's UTC time in DateTimeFormat followed by
 * its type, as in "<time>_Service.pdf". GenerateReportFilePath builds such names, and GetReports
 * parses them back into local-time Report entries, skipping any file that does not parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Configuration;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Services
{
    public class ReportService : IReportService
    {
        private readonly IApplicationSettings applicationSettings;
        private readonly ILogger<ReportService> logger;

        private const string RelativeReportsDirPath = "Reports";
        /// <summary>
        /// Z is not a .NET format specifier and is written as a literal letter, so the name carries
        /// no offset and parsing assumes UTC. The format contains no colons.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HHmmssZ";

        public ReportService(IApplicationSettings applicationSettings, ILogger<ReportService> logger)
        {
            this.applicationSettings = applicationSettings;
            this.logger = logger;
        }

        public string ReportsDirPath => Path.Combine(this.applicationSettings.UserDataDirectory, RelativeReportsDirPath);

        public List<Report> GetReports(string serialNumber)
        {
            var reportHistory = new List<Report>();
            var reportsDir = Path.Combine(ReportsDirPath, serialNumber);

            // The directory is created first, so a serial number with no reports yields an empty
            // list instead of an exception from GetFiles.
            _ = Directory.CreateDirectory(reportsDir);

            var files = Directory.GetFiles(reportsDir).Select(x => new FileInfo(x));
            foreach (var fileInfo in files)
            {
                // A file whose name fails to match or parse is silently left out of the history.
                if (FileFormatValid(fileInfo.Name, out ReportType? type, out DateTime? dateTimeUtc))
                {
                    var dateTime = dateTimeUtc.Value.ToLocalTime();
                    var report = new Report(type.Value, fileInfo.FullName, dateTime);

                    reportHistory.Add(report);
                }
            }

            return reportHistory;
        }

        private static bool FileFormatValid(string fileName, out ReportType? reportType, out DateTime? dateTimeUtc)
        {
            reportType = null;
            dateTimeUtc = null;

            // The pattern is not anchored, so a name with extra text before the timestamp still
            // matches.
            var match = Regex.Match(fileName, @"(\d{4}-\d{2}-\d{2} \d{6}Z)_([Ss]ervice|[Ii]nstallation).pdf");
            if (!match.Success)
            {
                return false;
            }

            // Second capture group is the reportType
            if (Enum.TryParse(match.Groups[2].Value, out ReportType reportTypeParsed))
            {
                reportType = reportTypeParsed;
            }

            // First capture group is the date time
            if (DateTime.TryParseExact(match.Groups[1].Value, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime result))
            {
                dateTimeUtc = result;
            }

            // A file is accepted only if both the type and the time parse, even when the regex
            // matched.
            return reportType.HasValue && dateTimeUtc.HasValue;
        }

        public string GenerateReportFilePath(ReportType type, DateTime dateTime, string serialNumber)
        {
            var reportTypeName = type switch
            {
                ReportType.Installation => "Installation",
                ReportType.Service => "Service",
                _ => "Unknown"
            };

            var dateTimeUtc = dateTime;

            // A DateTime with Local or Unspecified kind is converted with ToUniversalTime, which
            // treats Unspecified as local time.
            if (dateTime.Kind != DateTimeKind.Utc)
            {
                dateTimeUtc = dateTime.ToUniversalTime();
            }

            // An Installation report gets a name ending in "_Installation.pdf", which GetReports
            // accepts. The "_Unknown.pdf" name fails its pattern, so such a report would not be
            // listed.
            var fileName = dateTimeUtc.ToString(DateTimeFormat, CultureInfo.InvariantCulture) + $"_{reportTypeName}.pdf";
            return Path.Combine(ReportsDirPath, serialNumber, fileName);
        }
    }
}
