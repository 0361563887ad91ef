namespace Protect.Architecture.Services;

/// <summary>
/// Configuration profiles service; no caller uses members of it yet.
/// </summary>
public interface IConfigProfileService
{
}
