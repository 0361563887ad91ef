/*
 * Immutable holder for domain timing and default values: service, battery and fluid container
 * spans, plus default fire alarm delay, default maintain fog and minimum visibility.
 */
using System;
using Protect.Architecture.Configuration;

namespace Protect.Infrastructure.Configuration
{
    public class DomainSettings : IDomainSettings
    {
        public DomainSettings(TimeSpan nextServiceSpan, 
            TimeSpan upcomingServiceSpan, 
            TimeSpan batteryLifeSpan, 
            TimeSpan fluidContainerLifeSpan,
            int defaultFireAlarmDelay,
            int defaultMaintainFog,
            int minimumVisibility)
        {
            NextServiceSpan = nextServiceSpan;
            // The upcomingServiceSpan argument is exposed as NextServiceAlertSpan, not under its
            // own name.
            NextServiceAlertSpan = upcomingServiceSpan;
            BatteryLifeSpan = batteryLifeSpan;
            FluidContainerLifeSpan = fluidContainerLifeSpan;
            DefaultFireAlarmDelay = defaultFireAlarmDelay;
            DefaultMaintainFog = defaultMaintainFog;
            MinimumVisibility = minimumVisibility;
        }

        public TimeSpan NextServiceSpan { get; }

        public TimeSpan NextServiceAlertSpan { get; }

        public TimeSpan BatteryLifeSpan { get; }

        public TimeSpan FluidContainerLifeSpan { get; }

        /// <summary>
        /// These three ints are stored as given; no unit or range is applied here.
        /// </summary>
        public int DefaultFireAlarmDelay { get; }

        public int DefaultMaintainFog { get; }

        public int MinimumVisibility { get; }
    }
}
