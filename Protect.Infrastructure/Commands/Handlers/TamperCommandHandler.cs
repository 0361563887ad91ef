/*
 * Passes the tamper flag of a TamperCommand to the communication service and returns the result.
 * Other command types return false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class TamperCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public TamperCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is TamperCommand cmd && communicationService.SetTamper(cmd.Tamper);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(TamperCommand);
        }
    }
}
