/*
 * Sends the shot type, trigger input, volume and shot index of an OptionalShotCommand straight to
 * the communication service. No validation is done here, and a command of another type returns
 * false.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class OptionalShotCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public OptionalShotCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            // The four fields go to the service unchanged. The service's result is the handler's
            // result.
            return command is OptionalShotCommand optionalShotCommand && communicationService.SetOptionalShotConfig(optionalShotCommand.ShotType, optionalShotCommand.TriggerInput, optionalShotCommand.VolumeToCover, optionalShotCommand.ShotIndex);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(OptionalShotCommand);
        }
    }
}
