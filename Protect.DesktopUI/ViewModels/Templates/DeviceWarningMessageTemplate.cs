/*
 * Wraps a warning code for display. The message is the localized string keyed by the code's name,
 * looked up on every read.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates;

public class DeviceWarningMessageTemplate
{
    public DeviceWarningMessageTemplate(WarningCode warningCode)
    {
        WarningCode = warningCode;
    }

    public WarningCode WarningCode { get; }

    public string WarningMessage => Localizer.Instance[$"{WarningCode}"];
}
