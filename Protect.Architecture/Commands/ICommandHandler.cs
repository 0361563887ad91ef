namespace Protect.Architecture.Commands;

/// <summary>
/// An interface for implementing 'Command Handlers'. Whenever a <see cref="ICommand"/> shall be
/// processed the <see cref="ICommandHandler"/> that <see cref="CanHandle(ICommand)"/> should be invoked.
/// </summary>
public interface ICommandHandler
{
    /// <summary>
    /// Executes a command. This involves actions like writing to the device,
    /// receiving a response, updating the model and calling an event.
    /// </summary>
    /// <param name="command"><see cref="ICommand"/> to execute.</param>
    /// <returns>A <see cref="System.Boolean"/> indicating success or failure in the execution.</returns>
    bool Handle(ICommand command);

    /// <summary>
    /// Determines whether this <see cref="ICommandHandler"/> can handle the specific <see cref="ICommand"/>.
    /// </summary>
    /// <param name="command"><see cref="ICommand"/> to determine if the handler can handle.</param>
    /// <returns>A <see cref="System.Boolean"/> indicating if the handler can handle the command.</returns>
    bool CanHandle(ICommand command);
}
