/*
 * Holds a message and a title set once in the constructor and exposes them to an information
 * dialog through two read-only getters that nothing here changes afterwards.
 */
namespace Protect.DesktopUI.ViewModels.Dialogs;

public class DefaultInformationDialogViewModel : ViewModelBase, IDefaultInformationDialogViewModel
{
    private readonly string informationMessage;
    private readonly string informationTitle;
    public DefaultInformationDialogViewModel(string informationMessage, string informationTitle)
    {
        this.informationMessage = informationMessage;
        this.informationTitle = informationTitle;
    }

    public string GetInformationMessage => informationMessage;
    public string GetInformationTitle => informationTitle;
}
