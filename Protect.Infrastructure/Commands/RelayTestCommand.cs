/*
 * Holds a serial number and one relay byte, which RelayTestCommandHandler sends unchanged to the
 * relay test.
 */
using Protect.Architecture.Commands;

namespace Protect.Infrastructure.Commands
{
    public class RelayTestCommand : BaseCommand
    {
        public RelayTestCommand(string serialNumber, byte Relay)
            : base(serialNumber)
        {
            RelayTest = Relay;
        }
        public byte RelayTest { get; }
    }
}
