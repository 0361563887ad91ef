namespace Protect.Architecture.Models;

/// <summary>
/// One audit log entry. All fields are non-nullable, so a default instance reads as zeros and a
/// null text.
/// </summary>
public class DeviceLog
{
    /// <summary>
    /// Gets or sets the type of the log.
    /// </summary>
    public byte LogType { get; set; }

    /// <summary>
    /// Gets or sets the RTC hour.
    /// </summary>
    public byte RtcHour { get; set; }

    /// <summary>
    /// Gets or sets the RTC minute.
    /// </summary>
    public byte RtcMinute { get; set; }

    /// <summary>
    /// Gets or sets the RTC second.
    /// </summary>
    public byte RtcSecond { get; set; }

    /// <summary>
    /// Gets or sets the day of month.
    /// </summary>
    public byte RtcDay { get; set; }

    public byte RtcMonth { get; set; }

    /// <summary>
    /// A ushort holds 0 to 65535. The other RTC parts are single bytes.
    /// </summary>
    public ushort RtcYear { get; set; }

    public byte StateMain { get; set; }

    public byte StateFog { get; set; }

    /// <summary>
    /// Gets or sets the digital inputs.
    /// </summary>
    public byte DigitalInputs { get; set; }

    /// <summary>
    /// Gets or sets the digital outputs.
    /// </summary>
    public byte DigitalOutputs { get; set; }

    /// <summary>
    /// Gets or sets the heater temperature.
    /// </summary>
    public ushort HeaterTemperature { get; set; }

    /// <summary>
    /// Value1 and Value2 are raw 16-bit values with no unit attached here.
    /// </summary>
    public ushort Value1 { get; set; }

    public ushort Value2 { get; set; }

    public string LogText { get; set; }
}
