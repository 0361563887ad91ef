namespace Protect.Architecture.Commands;

/// <summary>
/// An <see cref="ICommand"/> represents an order to perform an action towards a device.
/// </summary>
public interface ICommand
{
    /// <summary>
    /// The serial number of the device the command targets.
    /// </summary>
    string SerialNumber { get; }
    bool LookAhead { get; }
}
