namespace Protect.Architecture.Services;

public interface IInstallerService
{
    bool GetInstallerVersion();
}
