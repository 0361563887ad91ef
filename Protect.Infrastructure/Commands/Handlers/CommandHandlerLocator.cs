/*
 * Dispatches a command by asking each injected handler whether it can handle the command. Dispatch
 * works only if each command type is claimed by exactly one handler.
 */
using Protect.Architecture.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class CommandHandlerLocator : ICommandHandlerLocator
    {
        private readonly IEnumerable<ICommandHandler> commandHandlers;

        public CommandHandlerLocator(IEnumerable<ICommandHandler> commandHandlers)
        {
            this.commandHandlers = commandHandlers;
        }

        public ICommandHandler LocateHandler(ICommand command)
        {
            // Single throws InvalidOperationException when no handler, or more than one handler,
            // accepts the command. It never returns null.
            return commandHandlers.Single(x => x.CanHandle(command));
        }
    }
}
