/*
 * Keeps the in-memory set of known devices and the currently connected device in step with the
 * hardware and the device store. Initialize loads stored devices, starts the USB task and arms a
 * one-shot 250 ms timer. Each tick runs SyncDevice, which notices a disconnect, registers a newly
 * seen serial number, or else either applies queued commands or merges and stores changes read
 * from the device, and then rearms the timer. QueueCommand accepts commands only while the last
 * poll saw a connection, and HandleUpdates later applies only those whose serial number matches
 * the connected device.
 */
using System.Collections.Concurrent;
using System.Timers;
using KellermanSoftware.CompareNetObjects;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Commands;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Services;
using Protect.Infrastructure.Extensions;
using Protect.Infrastructure.Mappers;
using Timer = System.Timers.Timer;

namespace Protect.Infrastructure.Managers;

public class DeviceManager : IDeviceManager
{
    private readonly IDeviceService deviceService;
    private readonly ICommunicationService communicationService;
    private readonly IDeviceMapper deviceMapper;
    private readonly ICompareLogic compareLogic;
    private readonly ICommandHandlerLocator commandHandlerLocator;
    private readonly ILogger<DeviceManager> logger;

    private Timer syncDeviceJob;
    /// <summary>
    /// Holds the connection state from the previous poll, so SyncDevice can detect the transition
    /// and QueueCommand can refuse commands while disconnected.
    /// </summary>
    private bool connected;

    /// <summary>
    /// Concurrent because QueueCommand may enqueue from other threads while the timer thread drains
    /// the queue.
    /// </summary>
    private readonly ConcurrentQueue<ICommand> updateQueue = new ();

    public IDictionary<string, Device> Devices { get; } = new Dictionary<string, Device>();

    public DeviceManager(IDeviceService deviceService, ICommunicationService communicationService, IDeviceMapper deviceMapper, ICompareLogic compareLogic, ICommandHandlerLocator commandHandlerLocator, ILogger<DeviceManager> logger)
    {
        this.deviceService = deviceService;
        this.communicationService = communicationService;
        this.deviceMapper = deviceMapper;
        this.compareLogic = compareLogic;
        this.commandHandlerLocator = commandHandlerLocator;
        this.logger = logger;
    }

    public event EventHandler<DeviceEventArgs> DeviceChanged;
    public event EventHandler<DeviceEventArgs> DeviceUpdated;
    public event EventHandler DeviceDisconnected;

    public Device ConnectedDevice { get; set; }

    public async Task Initialize()
    {
        // Read devices from database
        foreach (var device in await this.deviceService.GetDevices())
        {
            // Dictionary.Add throws on a duplicate serial number, which aborts Initialize before
            // USB and the timer start.
            Devices.Add(device.SerialNumber, device);
        }
        // Open USB communication
        this.communicationService.OpenUsbCommunication();
        // Setup sync job
        SetupSyncJob();
        // Start job
        syncDeviceJob?.Start();
    }

    private void SetupSyncJob()
    {
        // With AutoReset false and a restart in SyncDevice's finally, each tick comes 250 ms after
        // the previous sync finishes, so syncs never overlap.
        syncDeviceJob = new Timer
        {
            Interval = 250,
        };
        syncDeviceJob.Elapsed += async (_, _) => await SyncDevice();
        syncDeviceJob.AutoReset = false;
    }

    private async Task SyncDevice()
    {
        try
        {
            var connected = this.communicationService.IsConnected;

            if (!connected)
            {
                // DeviceDisconnected fires only on the change from connected to disconnected, not
                // on every poll while unplugged.
                if (this.connected)
                {
                    logger.LogInformation("Device disconnected.");
                    ConnectedDevice = null;
                    DeviceDisconnected?.Invoke(this, System.EventArgs.Empty);
                }

                this.connected = connected;
                return;
            }

            this.connected = connected;

            var device = this.communicationService.ReadDevice();
            // A blank serial number skips this poll without touching ConnectedDevice; the finally
            // block still rearms the timer.
            if (string.IsNullOrWhiteSpace(device.SerialNumber))
            {
                logger.LogError("Serial number was null on the connected device.");
                return;
            }

            // A different serial number replaces ConnectedDevice outright and ends the poll;
            // queued commands wait until the next tick. Because a disconnect sets ConnectedDevice
            // to null, a reconnect of the same unit is also handled here.
            if (device.SerialNumber != this.ConnectedDevice?.SerialNumber)
            {
                ConnectedDevice = device;
                logger.LogInformation("New device connected: " + ConnectedDevice.SerialNumber + ".");
                await deviceService.StoreDevice(ConnectedDevice);
                Devices.AddOrUpdate(ConnectedDevice.SerialNumber, ConnectedDevice);
                DeviceChanged?.Invoke(this, new DeviceEventArgs(ConnectedDevice.SerialNumber));
                return;
            }

            // Each poll either applies queued commands or checks for device-side changes, never
            // both, and change detection resumes once the queue is empty.
            if (updateQueue.Any())
            {
                await HandleUpdates();
            }
            else
            {
                if (ChangesDetected(ConnectedDevice, device))
                {
                    // MergeDevices takes the fresh read first and the stored ConnectedDevice
                    // second; the merged result is stored and then replaces the dictionary entry.
                    ConnectedDevice = deviceMapper.MergeDevices(device, ConnectedDevice);
                    await deviceService.StoreDevice(ConnectedDevice);
                    Devices.AddOrUpdate(ConnectedDevice.SerialNumber, ConnectedDevice);
                    DeviceUpdated?.Invoke(this, new DeviceEventArgs(ConnectedDevice.SerialNumber));
                }
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Error happened while syncing device.");
        }
        finally
        {
            // Runs after an exception or early return as well, so polling never stops.
            syncDeviceJob?.Start();
        }
    }

    /// <summary>
    /// Applies commands in queue order through their located handlers, and stores ConnectedDevice
    /// once at the end if any handler returned true. Example: for the queue [A1, A2, B] where A has
    /// LookAhead, A1 is skipped because A2 is next, then A2 and B are handled.
    /// </summary>
    private async Task HandleUpdates()
    {
        try
        {
            var updated = false;
            while (updateQueue.TryDequeue(out var command))
            {
                // A command for another unit ends this whole pass; commands still queued behind it
                // wait for the next poll, while the changes already applied are stored below.
                if (command.SerialNumber != ConnectedDevice?.SerialNumber)
                {
                    logger.LogError($"Serial number in command {command.SerialNumber} does not fit with connected device serial number {ConnectedDevice?.SerialNumber}. Discarding command {command.GetType()}.");
                    break;
                }

                if (command.LookAhead && updateQueue.TryPeek(out var pendingCommand))
                {
                    if (pendingCommand.GetType() == command.GetType())
                    {
                        // Skip this and make sure to handle the latest instance so that we don't overwrite it with old data.
                        continue;
                    }
                }
                ICommandHandler handler;
                try
                {
                    handler = commandHandlerLocator.LocateHandler(command);
                }
                catch (InvalidOperationException ex)
                {
                    logger.LogError(ex, $"Failed to locate handler for command: {command.GetType()}");
                    // The command has already been dequeued, so it is dropped; the commands behind
                    // it wait for the next poll.
                    break;
                }

                if (handler.Handle(command))
                {
                    updated = true;
                }
            }

            if (updated && ConnectedDevice != null)
            {
                await deviceService.StoreDevice(ConnectedDevice);
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Error happened while handling command queue.");
        }
    }

    private bool ChangesDetected(Device a, Device b)
    {
        return !compareLogic.Compare(a, b).AreEqual;
    }

    public void StartTestShot()
    {
        this.communicationService.StartTestShot();
    }

    public void StopTestShot()
    {
        this.communicationService.StopTestShot();
    }

    public void QueueCommand(ICommand command)
    {
        // Relies on the flag from the last poll; the command's serial number is checked only when
        // HandleUpdates dequeues it.
        if (connected)
        {
            updateQueue.Enqueue(command);
        }
        else
        {
            logger.LogWarning("Could not queue command (for device " + command.SerialNumber + ") since a device is not connected.");
        }
    }

    public void ReadLog(string serialNumber)
    {
        // Only the connected device's log can be read, and the result of StartLogRead is not
        // checked here.
        if (ConnectedDevice?.SerialNumber != serialNumber)
        {
            logger.LogWarning("Read log failed for device with serial number: " + serialNumber + ", since this is not the currently connected device.");
            return;
        }
        this.communicationService.StartLogRead();
    }

    public void UpdateFirmware(string firmwarePath)
    {
        this.communicationService.UpdateFirmware(firmwarePath);
    }

    public int GetUpdateProgress()
    {
        return this.communicationService.GetUpdateProgress();
    }
}
