using Protect.Architecture.Models.Enums;
using System.Linq;
using System.Collections.Generic;

namespace Protect.Architecture.Models;

/// <summary>
/// The <c>DeviceBattery</c> class encapsulates the battery of the machine.
/// </summary>
public class DeviceBattery
{
    /// <summary>
    /// Gets or sets the <c>BatteryStatus</c> enumeration that reflects the battery connection status.
    /// </summary>
    public BatteryStatus? BatteryStatus { get; set; }

    /// <summary>
    /// Gets or sets a <c>Boolean</c> value that indicates whether the battery was detected.
    /// </summary>
    public bool? BatteryDetected { get; set; }

    /// <summary>
    /// Gets or sets the <c>Int32</c> value that represents the voltage of the battery.
    /// </summary>
    public int Voltage { get; set; }

    public int TestVoltageLoad { get; set; }

    public int TestVoltageDiff { get; set; }

    public bool HasBatteryWarnings(IList<WarningCode> codes)
    {
        // True if any code is W4, W5 or W6. Duplicates don't matter, an empty list gives false,
        // and a null list throws.
        return codes.Any(x => x == WarningCode.W4 || x == WarningCode.W5 || x == WarningCode.W6);
    }
    public bool HasBatteryErrors(IList<ErrorCode> codes)
    {
        return false;
    }
}
