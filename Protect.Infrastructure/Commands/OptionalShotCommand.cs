/*
 * Command describing one optional shot: its type, an optional trigger input and volume, and a
 * required shot index.
 */
using Protect.Architecture.Models.Enums;

namespace Protect.Infrastructure.Commands
{
    public class OptionalShotCommand : BaseCommand
    {
        public OptionalShotCommand(string serialNumber,
            ShotType shotType,
            int? triggerInput,
            int? volumeToCover,
            int shotIndex) : base(serialNumber)
        {
            ShotType = shotType;
            TriggerInput = triggerInput;
            // ShotIndex is the only numeric setting here that cannot be null, so a shot always
            // carries an index.
            ShotIndex = shotIndex;
            VolumeToCover = volumeToCover;
        }

        public ShotType ShotType { get; }
        public int? TriggerInput { get; }

        public int ShotIndex { get; }

        public int? VolumeToCover { get; }
    }
}
