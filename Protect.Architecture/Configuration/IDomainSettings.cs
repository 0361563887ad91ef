using System;

namespace Protect.Architecture.Configuration;

/// <summary>
/// Contains properties for the domain settings.
/// </summary>
public interface IDomainSettings
{
    /// <summary>
    /// Gets the next service span.
    /// </summary>
    TimeSpan NextServiceSpan { get; }

    /// <summary>
    /// Gets the next service alert span.
    /// </summary>
    TimeSpan NextServiceAlertSpan { get; }

    /// <summary>
    /// Gets the battery life span.
    /// </summary>
    TimeSpan BatteryLifeSpan { get; }

    /// <summary>
    /// Gets the fluid container life span.
    /// </summary>
    TimeSpan FluidContainerLifeSpan { get; }

    /// <summary>
    /// Gets the default fire alarm delay.
    /// </summary>
    int DefaultFireAlarmDelay { get; }

    /// <summary>
    /// Gets the default 'maintain fog' value.
    /// </summary>
    int DefaultMaintainFog { get; }

    /// <summary>
    /// Gets the minimum visibility value.
    /// </summary>
    int MinimumVisibility { get; }
}
