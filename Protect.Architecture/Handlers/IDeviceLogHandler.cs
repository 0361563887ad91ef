/*
 * Defines per-device log handling: setting up logging, reading a device's log, writing collected
 * log lines together with a system report text, and formatting single log entries as strings.
 */
using Protect.Architecture.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Protect.Architecture.Handlers;

public interface IDeviceLogHandler
{
    string LogDirPath { get; }
    string LogHeader { get; }

    void SetupDeviceLogging(string serialNumber);
    void ReadLog(string serialNumber);

    bool LogIsBeingRead { get; }
    Task WriteDeviceLog(string deviceSerialNumber, IEnumerable<string> logs, string strSystemReport);
    string FormatDeviceLog(DeviceLog log);
}
