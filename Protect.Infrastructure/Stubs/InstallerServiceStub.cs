/*
 * Always reports that no newer installer is available, without touching the file system.
 */
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class InstallerServiceStub : IInstallerService
{
    /// <inheritdoc/>
    public bool IsNewerInstallerAvailable()
    {
        return false;
    }
}
