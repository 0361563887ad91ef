/*
 * Sends the date and time fields of a ClockCommand to the communication service in the order
 * second, minute, hour, weekday, day, month, year. It returns the service's success flag.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class ClockCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public ClockCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            // Other command types return false before the service is touched. No field is
            // range-checked here.
            if (!(command is ClockCommand clockCommand)) return false;

            return communicationService.SetClock(clockCommand.u8Second, clockCommand.u8Minute, clockCommand.u8Hour, clockCommand.u8Weekday, clockCommand.u8Day, clockCommand.u8Month, clockCommand.u16Year);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(ClockCommand);
        }
    }
}
