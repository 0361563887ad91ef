/*
 * Sends the block-shot setting of a FireAlarmBlockShotCommand to the communication service and
 * returns the service's success flag. A command of another type yields false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class FireAlarmBlockShotCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public FireAlarmBlockShotCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is FireAlarmBlockShotCommand cmd && communicationService.SetFireBlock(cmd.BlockShot);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(FireAlarmBlockShotCommand);
        }
    }
}
