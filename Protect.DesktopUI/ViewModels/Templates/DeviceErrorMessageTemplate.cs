/*
 * Wraps an error code for display. The message is the localized string keyed by the code's name,
 * looked up on every read.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates;

public class DeviceErrorMessageTemplate
{
    public DeviceErrorMessageTemplate(ErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }

    public ErrorCode ErrorCode { get; }

    public string ErrorMessage => Localizer.Instance[$"{ErrorCode}"];
}
