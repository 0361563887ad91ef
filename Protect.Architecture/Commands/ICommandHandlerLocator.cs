namespace Protect.Architecture.Commands;

/// <summary>
/// A <see cref="ICommandHandlerLocator"/> implements functionality for locating
/// a suitable <see cref="ICommandHandler"/> for any given <see cref="ICommand"/>.
/// </summary>
public interface ICommandHandlerLocator
{
    /// <summary>
    /// Locates a new or existing <see cref="ICommandHandler"/> according to the
    /// provided <see cref="ICommand"/>.
    /// </summary>
    /// <returns>A <see cref="ICommandHandler"/> that can handle the <see cref="ICommand"/>.</returns>
    ICommandHandler LocateHandler(ICommand command);
}
