/*
 * Forwards the energy-saving mode of an EnergyModeCommand to the communication service and returns
 * its result. Any other command yields false without a call.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class EnergyModeCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public EnergyModeCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            return command is EnergyModeCommand cmd && communicationService.SetEnergyLevel(cmd.EnergySavingMode);
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(EnergyModeCommand);
        }
    }
}
