/*
 * Passes the buzzer value of a BuzzerCommand to the communication service and returns the
 * service's success flag. The handler is picked by an exact type match in CanHandle, which
 * CommandHandlerLocator calls before Handle.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class BuzzerCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public BuzzerCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            // Any other command type returns false, and the service is never called.
            return command is BuzzerCommand buzzerCommand && communicationService.SetBuzzer(buzzerCommand.Buzzer);
        }

        public bool CanHandle(ICommand command)
        {
            // This compares exact types, so a subclass of BuzzerCommand is not claimed here, even
            // though the pattern match in Handle would accept it.
            return command.GetType() == typeof(BuzzerCommand);
        }
    }
}
