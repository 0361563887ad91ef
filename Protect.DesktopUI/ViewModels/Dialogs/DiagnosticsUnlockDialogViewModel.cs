/*
 * Backs a dialog that asks for a diagnostics code. Unlock compares the entered Code with a fixed
 * constant and closes the host dialog with true on a match, or sets ErrorText otherwise.
 * CloseDialog closes it with false.
 */
using DialogHost = DialogHostAvalonia;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public class DiagnosticsUnlockDialogViewModel : ViewModelBase
{
    private const string UnlockCode = "11590";
    private string code = string.Empty;
    private string errorText = string.Empty;

    public string Code
    {
        get => code;
        set => this.RaiseAndSetIfChanged(ref code, value);
    }

    public string ErrorText
    {
        get => errorText;
        set
        {
            this.RaiseAndSetIfChanged(ref errorText, value);
            // HasError is computed from ErrorText, so it gets no notification of its own; this
            // keeps bindings to it current.
            this.RaisePropertyChanged(nameof(HasError));
        }
    }

    public bool HasError => !string.IsNullOrWhiteSpace(ErrorText);

    public void Unlock()
    {
        // Exact ordinal match with no trimming, so stray spaces fail.
        if (Code == UnlockCode)
        {
            DialogHost.DialogHost.Close(null!, true);
            return;
        }

        ErrorText = "Invalid diagnostics code.";
    }

    public void CloseDialog()
    {
        DialogHost.DialogHost.Close(null!, false);
    }
}
