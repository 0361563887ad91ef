/*
 * Opens and closes dialogs by forwarding each call to the shared DialogViewModel. Also builds the
 * standard warning shown when device communication is missing.
 */
using Protect.DesktopUI.ViewHandlers;
using Protect.DesktopUI.ViewModels;

namespace Protect.DesktopUI.Handlers
{
    public class DialogHandler : IDialogHandler
    {
        private readonly DialogViewModel dialogViewModel;
        private readonly MainWindowViewModel mainWindowViewModel;

        public DialogHandler(DialogViewModel dialogViewModel, MainWindowViewModel mainWindowViewModel)
        {
            this.dialogViewModel = dialogViewModel;
            this.mainWindowViewModel = mainWindowViewModel;
        }

        public async Task OpenDialog<T>(T content, bool mainScreenEnabled = true) where T : ViewModelBase
        {
            // Both open methods await the same DialogViewModel.OpenDialog call, so each completes
            // when that call does.
            await dialogViewModel.OpenDialog(content, mainScreenEnabled);
        }

        public async Task OpenDialogQuestion(DialogQuestionViewModel dialogQuestionViewModel, bool mainScreenEnabled = true)
        {
            await dialogViewModel.OpenDialog(dialogQuestionViewModel, mainScreenEnabled);
        }

        public async Task OpenCommunicationWarning()
        {
            // The title and message are looked up in the Localizer each time the warning is built.
            // The default mainScreenEnabled value of true applies when it opens.
            var dialogQuestionViewModel = new DialogQuestionViewModel
            {
                DialogTitle = Localization.Localizer.Instance["Warning"],
                DialogQuestion = Localization.Localizer.Instance["CommunicationMissingMessage"],
                IsWarning = true
            };
            await OpenDialogQuestion(dialogQuestionViewModel);
        }

        public async Task<bool> CloseDialog()
        {
            await dialogViewModel.CloseDialog();

            // Returns true in every case once closing finishes. A failure in CloseDialog surfaces
            // as an exception, not as false.
            return true;
        }
    }
}
