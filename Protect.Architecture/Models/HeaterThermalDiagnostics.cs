/*
 * Holds one snapshot of heater diagnostics: a temperature rise rate, heater power, slow-heat retry
 * counts, a validity flag and a measurement sequence number.
 */
namespace Protect.Architecture.Models;

public class HeaterThermalDiagnostics
{
    public double LastTemperatureRiseCelsiusPerMinute { get; set; }

    public byte HeaterPowerPercent { get; set; }

    public byte SlowHeatRetryCount { get; set; }

    public byte SlowHeatRetryMaximum { get; set; }

    public bool LastMeasurementValid { get; set; }

    public ushort MeasurementSequence { get; set; }
}
