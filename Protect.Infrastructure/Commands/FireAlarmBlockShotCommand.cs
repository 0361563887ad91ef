/*
 * Command carrying a BlockShot flag for one serial number; unlike the base default, it reports
 * LookAhead as true.
 */
namespace Protect.Infrastructure.Commands
{
    public class FireAlarmBlockShotCommand : BaseCommand
    {
        public FireAlarmBlockShotCommand(string serialNumber, bool blockShot) : base(serialNumber)
        {
            BlockShot = blockShot;
        }

        public override bool LookAhead => true;

        public bool BlockShot { get; }
    }
}
