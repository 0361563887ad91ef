using Protect.Architecture.Commands;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models;

namespace Protect.Architecture.Managers;

/// <summary>
/// Tracks every known device and the single connected one, and queues commands to it.
/// </summary>
public interface IDeviceManager
{
    event EventHandler<DeviceEventArgs>? DeviceChanged;
    event EventHandler<DeviceEventArgs>? DeviceUpdated;
    event EventHandler? DeviceDisconnected;

    /// <summary>
    /// Contians all Known devices, regardless of if there are connected or not
    /// </summary>
    IDictionary<string, Device> Devices { get; }

    /// <summary>
    /// The Current connected device
    /// </summary>
    Device? ConnectedDevice { get; }

    /// <summary>
    /// This method is for Initializing devicemanager, and should be called before anything else.
    /// This will load known devices from storage
    /// </summary>
    Task Initialize();

    void StartTestShot();
    void StopTestShot();
    /// <summary>
    /// Commands are queued rather than run directly.
    /// </summary>
    void QueueCommand(ICommand command);
    /// <summary>
    /// Reads the log of the device with the given serial number, which matches the keys in Devices.
    /// </summary>
    void ReadLog(string serialNumber);
    void UpdateFirmware(string firmwarePath);
    int GetUpdateProgress();
}
