/*
 * Wraps one log line for display by classifying it once, at construction, as error, warning or
 * normal, and exposing a flag and brushes that depend only on that classification. Text can be
 * reassigned later, but Severity keeps the value computed from the original text.
 */
using System;
using Avalonia.Media;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.Templates;

public class LogTextTemplate
{
    public LogTextTemplate(string text)
    {
        Text = text;

        Severity = ResolveSeverity(text);
    }

    public string Text { get; set; }

    public LogSeverity Severity { get; }

    public bool IsWarningOrError => Severity is LogSeverity.Warning or LogSeverity.Error;

    /// <summary>
    /// Each read builds a new brush, and lines that are neither warnings nor errors get a
    /// transparent background.
    /// </summary>
    public IBrush Background => Severity switch
    {
        LogSeverity.Warning => new SolidColorBrush(Color.FromRgb(255, 246, 209)),
        LogSeverity.Error => new SolidColorBrush(Color.FromRgb(255, 232, 232)),

        _ => Brushes.Transparent
    };

    public IBrush Foreground => Severity switch
    {
        LogSeverity.Warning => new SolidColorBrush(Color.FromRgb(122, 88, 0)),
        LogSeverity.Error => new SolidColorBrush(Color.FromRgb(160, 32, 32)),

        _ => Brushes.Black
    };

    private static LogSeverity ResolveSeverity(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return LogSeverity.Normal;
        }

        // The error checks run before the warning checks, so a line such as "warning (E12)", or
        // one containing both words, is classified as Error.
        if (ErrorCodeRegex.IsMatch(text) || text.Contains("error", StringComparison.OrdinalIgnoreCase))
        {
            return LogSeverity.Error;
        }

        if (WarningCodeRegex.IsMatch(text) || text.Contains("warning", StringComparison.OrdinalIgnoreCase))
        {
            return LogSeverity.Warning;
        }

        return LogSeverity.Normal;
    }

    /// <summary>
    /// Matches a capital or lowercase E in parentheses followed by one or more digits, for example
    /// "(e404)"; the warning pattern below does the same with W.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex ErrorCodeRegex =
        new(@"\(E\d+\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);

    private static readonly System.Text.RegularExpressions.Regex WarningCodeRegex =
        new(@"\(W\d+\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
}
