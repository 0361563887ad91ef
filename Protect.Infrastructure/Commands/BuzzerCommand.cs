/*
 * Command for one serial number that carries a single Buzzer flag; LookAhead stays false.
 */
namespace Protect.Infrastructure.Commands
{
    public class BuzzerCommand : BaseCommand
    {
        public BuzzerCommand(string serialNumber, bool buzzer) : base(serialNumber)
        {
            Buzzer = buzzer;
        }

        public bool Buzzer { get; }
    }
}
