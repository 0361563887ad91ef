/*
 * Satisfies the device log handler contract without any logging. Setup and reading do nothing,
 * writing completes immediately, and formatting returns an empty string.
 */
using Protect.Architecture.Handlers;
using Protect.Architecture.Models;

namespace Protect.Infrastructure.Stubs;

/// <summary>
/// LogHeader, LogIsBeingRead and LogDirPath have no setter or initializer, so they stay null and
/// false.
/// </summary>
public class DeviceLogHandlerStub : IDeviceLogHandler
{
    /// <inheritdoc/>
    public string LogHeader { get; }

    /// <inheritdoc/>
    public void SetupDeviceLogging(string serialNumber)
    {
    }
    /// <inheritdoc/>
    public void ReadLog(string serialNumber)
    {
    }
    /// <inheritdoc/>
    public bool LogIsBeingRead { get; }
    /// <inheritdoc/>
    public string LogDirPath { get; }
    /// <inheritdoc/>
    public Task WriteDeviceLog(string deviceSerialNumber, IEnumerable<string> logs, string strSystemReport)
    {
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public string FormatDeviceLog(DeviceLog log)
    {
        return "";
    }   
}
