/*
 * Holds a serial number and a service-mode flag, which ServiceModeCommandHandler forwards to the
 * device unchanged.
 */
using Protect.Architecture.Commands;

namespace Protect.Infrastructure.Commands
{
    public class ServiceModeCommand : BaseCommand
    {
        public ServiceModeCommand(string serialNumber, bool serviceMode) : base(serialNumber)
        {
            ServiceMode = serviceMode;
        }
        public bool ServiceMode { get; }
    }
}
