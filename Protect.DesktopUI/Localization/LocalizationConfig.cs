/*
 * Holds the name of the current localization as a settable string.
 */
namespace Protect.DesktopUI.Localization
{
    public class LocalizationConfig
    {
        public string CurrentLocalization { get; set; } = null!;

    }
}
