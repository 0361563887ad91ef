/*
 * Declares a one-method contract for checking whether a newer installer is available.
 */
namespace Protect.Architecture.Services;

public interface IInstallerService
{
    bool IsNewerInstallerAvailable();
}
