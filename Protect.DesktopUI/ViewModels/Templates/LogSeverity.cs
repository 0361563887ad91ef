namespace Protect.DesktopUI.ViewModels.Templates;

/// <summary>
/// Severity of one event log line, resolved by LogTextTemplate from its text.
/// </summary>
public enum LogSeverity
{
    Normal,
    Warning,
    Error
}
