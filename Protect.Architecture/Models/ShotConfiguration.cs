/*
 * Serves as the base for the mandatory and optional shots, fixing the shot index at construction
 * and keeping a set of available triggers that starts empty.
 */
using System.Collections.Generic;
using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Models;

public abstract class ShotConfiguration
{
    protected ShotConfiguration(int shotIndex)
    {
        this.ShotIndex = shotIndex;
    }

    public HashSet<int> AvailableTriggers { get; set; } = [];

    public ShotType ShotType { get; set; }

    public int ShotIndex { get; }
}
