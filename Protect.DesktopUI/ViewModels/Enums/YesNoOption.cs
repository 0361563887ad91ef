/*
 * A two-valued choice in which Yes is 0, so default(YesNoOption) is Yes.
 */
namespace Protect.DesktopUI.ViewModels.Enums;

public enum YesNoOption
{
    Yes,
    No
}
