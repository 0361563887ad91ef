/*
 * Command for one serial number that carries a single IRTamper flag; LookAhead stays false.
 */
namespace Protect.Infrastructure.Commands
{
    public class IRTamperCommand : BaseCommand
    {
        public IRTamperCommand(string serialNumber, bool tamper) : base(serialNumber)
        {
            IRTamper = tamper;
        }

        public bool IRTamper { get; }
    }
}
