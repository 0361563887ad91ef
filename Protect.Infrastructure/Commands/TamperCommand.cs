/*
 * Holds a serial number and a tamper flag, which TamperCommandHandler forwards unchanged.
 */
using Protect.Architecture.Commands;

namespace Protect.Infrastructure.Commands
{
    public class TamperCommand : BaseCommand
    {
        public TamperCommand(string serialNumber, bool tamper) : base(serialNumber)
        {
            Tamper = tamper;
        }
        public bool Tamper { get; }
    }
}
