/*
 * Sends the on or off flag of a ServiceModeCommand to the communication service and returns its
 * success flag. A command of any other type gets false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class ServiceModeCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public ServiceModeCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is ServiceModeCommand cmd && communicationService.SetServiceMode(cmd.ServiceMode);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(ServiceModeCommand);
        }
    }
}
