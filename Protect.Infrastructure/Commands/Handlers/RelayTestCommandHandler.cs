/*
 * Forwards the relay byte of a RelayTestCommand to the communication service's relay test and
 * returns its result. Other command types return false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class RelayTestCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public RelayTestCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is RelayTestCommand cmd && communicationService.RelayTest(cmd.RelayTest);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(RelayTestCommand);
        }
    }
}
