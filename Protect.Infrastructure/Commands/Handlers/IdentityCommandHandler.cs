/*
 * Passes the location, customer name, street and city of an IdentityCommand, in that order, to the
 * communication service. It returns the service's success flag.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class IdentityCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public IdentityCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is IdentityCommand identityCommand && communicationService.SetIdentity(identityCommand.MachineLocation, identityCommand.CustomerName, identityCommand.Street, identityCommand.City);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(IdentityCommand);
        }
    }
}
