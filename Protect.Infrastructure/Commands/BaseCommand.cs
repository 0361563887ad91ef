/*
 * Base for device commands: stores the target serial number, and LookAhead is false unless a
 * subclass overrides it.
 */
using Protect.Architecture.Commands;

namespace Protect.Infrastructure.Commands
{
    public abstract class BaseCommand : ICommand
    {
        protected BaseCommand(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }

        public virtual bool LookAhead => false;
    }
}
