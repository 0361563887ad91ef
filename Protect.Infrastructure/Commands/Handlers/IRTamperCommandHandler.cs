/*
 * Sends the IR tamper value of an IRTamperCommand to the communication service and returns its
 * result. Other command types give false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class IRTamperCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public IRTamperCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is IRTamperCommand cmd && communicationService.SetIRTamper(cmd.IRTamper);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(IRTamperCommand);
        }
    }
}
