/*
 * Provides a device manager that holds no devices and does no work. Initialization completes at
 * once, and commands, test-shot, log and firmware requests are all ignored. None of the three
 * events is ever raised.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;

namespace Protect.Infrastructure.Stubs;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// ConnectedDevice has no setter or initializer, so it is always null.
/// </summary>
public class DeviceManagerStub : IDeviceManager
{
    /// <inheritdoc/>
    public event EventHandler<DeviceEventArgs>? DeviceChanged;

    /// <inheritdoc/>
    public event EventHandler<DeviceEventArgs>? DeviceUpdated;

    /// <inheritdoc/>
    public event EventHandler? DeviceDisconnected;

    /// <inheritdoc/>
    public IDictionary<string, Device> Devices { get; } = new Dictionary<string, Device>();

    /// <inheritdoc/>
    public Device? ConnectedDevice { get; }

    /// <inheritdoc/>
    public Task Initialize()
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public void StartTestShot()
    {
    }

    /// <inheritdoc/>
    public void StopTestShot()
    {
    }

    /// <inheritdoc/>
    public void QueueCommand(ICommand command)
    {
    }

    /// <inheritdoc/>
    public void ReadLog(string serialNumber)
    {
    }

    /// <inheritdoc/>
    public void UpdateFirmware(string firmwarePath)
    {
    }
    /// <inheritdoc/>
    public int GetUpdateProgress()
    {
        // This is always 50, whether or not UpdateFirmware was called.
        return 50;
    }
}
