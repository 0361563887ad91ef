/*
 * Holds one snapshot of zero-cross counter readings: the last, minimum and maximum per-second
 * counts, a total, and the stability and simulation state. The per-second counts are ushort values
 * capped at 65,535, while the total is a uint.
 */
namespace Protect.Architecture.Models;

public class ZeroCrossDiagnostics
{
    public ushort LastCountPerSecond { get; set; }

    public ushort MinCountPerSecond { get; set; }

    public ushort MaxCountPerSecond { get; set; }

    public ushort InvalidWindows { get; set; }

    public uint TotalCount { get; set; }

    public bool Stable { get; set; }

    public bool SimulationActive { get; set; }

    public byte SimulationProfile { get; set; }

    public byte SimulationRemainingSeconds { get; set; }

    public byte TriacOffDelayTicks { get; set; }
}
