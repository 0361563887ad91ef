/*
 * Manages per-device log files, each named after a serial number, under the user data directory.
 * Log reading is passed through to the device manager and the communication service.
 * SetupDeviceLogging creates an empty file and WriteDeviceLog replaces that file's contents. In
 * both methods, file errors are logged rather than thrown.
 */
using System.IO;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Configuration;
using Protect.Architecture.Handlers;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;

namespace Protect.DesktopUI.Handlers
{
    public class DeviceLogHandler : IDeviceLogHandler
    {
        private readonly IApplicationSettings applicationSettings;
        private readonly IDeviceManager deviceManager;
        private readonly ICommunicationService communicationService;
        private readonly ILogger<DeviceLogHandler> logger;
        private static readonly string RelativeLogDirPath = Path.Combine("Logs", "devices");

        public DeviceLogHandler(IApplicationSettings applicationSettings, IDeviceManager deviceManager, ICommunicationService communicationService, ILogger<DeviceLogHandler> logger)
        {
            this.applicationSettings = applicationSettings;
            this.deviceManager = deviceManager;
            this.communicationService = communicationService;
            this.logger = logger;
        }

        public string LogDirPath
        {
            get => Path.Combine(applicationSettings.UserDataDirectory, RelativeLogDirPath);
        }

        public string LogHeader
        {
            get => communicationService.EventLogHeader;
        }

        public void SetupDeviceLogging(string serialNumber)
        {
            try
            {
                var logPath = Path.Combine(LogDirPath, $"{serialNumber}.txt");

                // An existing file is left as it is, so earlier log contents survive a repeated
                // setup.
                if (File.Exists(logPath))
                {
                    return;
                }

                EnsureLogDirExists();
                // File.Create returns an open stream, and disposing it at once releases the handle
                // so that later writes can open the file.
                File.Create(logPath).Dispose();
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error happened while setting up device logging for serial number: {serialNumber}", serialNumber);
            }
        }

        public void ReadLog(string serialNumber) => deviceManager.ReadLog(serialNumber);

        public bool LogIsBeingRead => communicationService.LogIsBeingRead;

        public async Task WriteDeviceLog(string deviceSerialNumber, IEnumerable<string> logs, string strSystemReport)
        {
            var logPath = Path.Combine(LogDirPath, $"{deviceSerialNumber}.txt");

            try
            {
                EnsureLogDirExists();
                // WriteAllText overwrites the file with the report, and then each log entry is
                // appended as its own line. The report is written exactly as given, so the first
                // entry joins the report's last line unless the report ends with a newline.
                File.WriteAllText(logPath, strSystemReport);
                await File.AppendAllLinesAsync(logPath, logs);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Error happened while writing device log: {logPath}", logPath);
            }
        }

        public string FormatDeviceLog(DeviceLog log)
        {
            // Log types of zero or below produce no text and return null.
            if (log.LogType <= 0)
            {
                return null;
            }

            try
            {
                return log.LogText;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                logger.LogError(exception, "Error when mapping event log.");
                return null;
            }
        }

        private void EnsureLogDirExists() => Directory.CreateDirectory(LogDirPath);
    }
}
