/*
 * Forwards the network mode and the five address strings of an IPNetworkModeCommand to the
 * communication service. The handler is matched to that command type even though the handler's
 * name differs.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class IPConfigCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;

        public IPConfigCommandHandler(ICommunicationService communicationService)
        {
            this.communicationService = communicationService;
        }

        public bool Handle(ICommand command)
        {
            // The mode enum is cast to a byte, so the service receives its underlying number. The
            // address, mask, gateway and DNS strings pass through unparsed and are not checked
            // here.
            return command is IPNetworkModeCommand iPNetworkModeCommand && 
                communicationService.SetIP_Config(
                    (byte)iPNetworkModeCommand.IPNetworkMode,
                    iPNetworkModeCommand.strIP_address,
                    iPNetworkModeCommand.strIP_SubnetMask,
                    iPNetworkModeCommand.strIP_Gateway,
                    iPNetworkModeCommand.strIP_DNS1,
                    iPNetworkModeCommand.strIP_DNS2
                );
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(IPNetworkModeCommand);
        }
    }
}
