namespace Protect.Architecture.Models;

/// <summary>
/// The <c>DeviceClock</c> class encapsulates the date and time of the machine's real-time clock.
/// </summary>
public class DeviceClock
{
    /// <summary>
    /// Gets the second.
    /// </summary>
    public int? ClockSecond { get; set; }

    /// <summary>
    /// Gets the minute.
    /// </summary>
    public int? ClockMinute { get; set; }

    /// <summary>
    /// Gets the hour.
    /// </summary>
    public int? ClockHour { get; set; }

    /// <summary>
    /// Gets the day of the week.
    /// </summary>
    public int? ClockWeekday { get; set; }

    /// <summary>
    /// Gets the day of the month.
    /// </summary>
    public int? ClockDay { get; set; }

    /// <summary>
    /// Gets the month.
    /// </summary>
    public int? ClockMonth { get; set; }

    /// <summary>
    /// Gets the year.
    /// </summary>
    public int? ClockYear { get; set; }
}
