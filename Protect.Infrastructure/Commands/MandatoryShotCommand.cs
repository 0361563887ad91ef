/*
 * Command describing a mandatory shot for one device: shot type, the trigger inputs that fire it,
 * and optional visibility, delay, volume and pulse settings.
 */
using Protect.Architecture.Models.Enums;
using System.Collections.Generic;

namespace Protect.Infrastructure.Commands
{
    public class MandatoryShotCommand : BaseCommand
    {
        public MandatoryShotCommand(string serialNumber,
            ShotType shotType,
            List<int> triggerInputs, 
            int? visibility, 
            int? shotDelay,
            int? volumeToCover,
            int? pulseDuration) : base(serialNumber)
        {
            ShotType = shotType;
            // The caller's list is kept by reference, so later changes to it show through
            // TriggerInputs.
            TriggerInputs = triggerInputs;
            Visibility = visibility;
            ShotDelay = shotDelay;
            VolumeToCover = volumeToCover;
            PulseDuration = pulseDuration;
        }

        public ShotType ShotType { get; }

        /// <summary>
        /// Overrides the base default so this command reports LookAhead as true.
        /// </summary>
        public override bool LookAhead => true;

        public List<int> TriggerInputs { get; }

        /// <summary>
        /// A null value in these optional settings means the caller supplied no value for that
        /// setting.
        /// </summary>
        public int? ShotDelay { get; }

        public int? Visibility { get; }

        public int? VolumeToCover { get; }

        public int? PulseDuration { get; }
    }
}
