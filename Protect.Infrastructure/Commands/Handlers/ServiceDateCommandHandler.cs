/*
 * Maps the date kind of a ServiceDateCommand to a device number and splits its date into year,
 * month and day. Those values go to the communication service, and the service's result is
 * returned.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Commands.Enums;
using Protect.Architecture.Managers;
using System;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class ServiceDateCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public ServiceDateCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            if (command is ServiceDateCommand serviceDateCommand)
            {
                // The device identifies the date kind by number: Service 0, Fluid 1,
                // Battery 2. Any other enum value throws instead of returning false.
                var setting = serviceDateCommand.ServiceDateType switch
                {
                    ServiceDateType.Service => (byte)0,
                    ServiceDateType.Fluid => (byte)1,
                    ServiceDateType.Battery => (byte)2,
                    _ => throw new ArgumentOutOfRangeException()
                };

                // The year, month and day come from the offset's own calendar date, so the time of
                // day and the offset are dropped, with no conversion to UTC first. For example,
                // 01:00 at +02:00 on the 1st is sent as the 1st, even though in UTC it is still
                // the previous day.
                var u16Year = (ushort)serviceDateCommand.Date.Year;
                // Month (1 to 12) and day (1 to 31) always fit in a byte, and DateTimeOffset years
                // (1 to 9999) fit in a ushort.
                var u8Month = (byte)serviceDateCommand.Date.Month;
                var u8Day = (byte)serviceDateCommand.Date.Day;

                return communicationService.SetServiceDate(setting, u16Year, u8Month, u8Day);
            }

            return false;
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(ServiceDateCommand);
        }
    }
}
