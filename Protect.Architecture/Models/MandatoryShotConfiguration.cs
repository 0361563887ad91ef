/*
 * Extends the shared shot settings with a set of trigger inputs, so one mandatory shot can list
 * several inputs without duplicates.
 */
using System.Collections.Generic;

namespace Protect.Architecture.Models;

public class MandatoryShotConfiguration(int shotIndex) : ShotConfiguration(shotIndex)
{
    public HashSet<int> TriggerInputs { get; set; } = [];

    public int? Visibility { get; set; }

    public int? VolumeToCover { get; set; }

    public int? VolumeToCoverMax { get; set; }

    public int? PulseDuration { get; set; }
}
