/*
 * Backs a dialog that lists device errors and warnings and can open a troubleshooting manual. The
 * two observable collections are filled from outside. The Any flags are computed on each read and
 * raise no change notification of their own. OpenTroubleshootingGuide looks up the manual by file
 * name in the instruction service and passes its path to the operating shell. When the file is not
 * listed or cannot be opened, it logs the problem instead of throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.ViewModels.Templates;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public class DeviceErrorDialogViewModel : ViewModelBase, IDeviceErrorDialogViewModel
{
    private readonly IInstructionsService instructionsService;
    private readonly ILogger<DeviceErrorDialogViewModel> logger;

    public ObservableCollection<DeviceErrorMessageTemplate> Errors { get; set; } =
        new ObservableCollection<DeviceErrorMessageTemplate>();

    public ObservableCollection<DeviceWarningMessageTemplate> Warnings { get; set; } =
        new ObservableCollection<DeviceWarningMessageTemplate>();
    public DeviceErrorDialogViewModel(
        IInstructionsService instructionsService,
        ILogger<DeviceErrorDialogViewModel> logger)
    {
        this.instructionsService = instructionsService;
        this.logger = logger;
    }

    public bool IsAnyErrorsActive => Errors.Any();
    public bool IsAnyWarningsActive => Warnings.Any();

    public void OpenTroubleshootingGuide()
    {
        // The file name comparison ignores case and the first match wins; if no entry matches, the
        // null-conditional produces a null path.
        string? filePath =
            instructionsService.GetInstructionFiles().FirstOrDefault(x =>
                x.FileName.Equals("PROTECT_M90_M80_Manual", StringComparison.OrdinalIgnoreCase))?.FilePath;

        if (filePath != null)
        {
            // Any failure to start the shell handler is logged and swallowed, so the dialog stays
            // usable.
            try
            {
                using Process process = new Process { StartInfo = new ProcessStartInfo(filePath) { UseShellExecute = true } };
                process.Start();
            }
            catch (Exception e)
            {
                logger.LogError(e, "Error happened while trying to open file: " + filePath);
            }
        }
        else
            logger.LogError(
                $"Failed to locate trouble shooting guide with filename: PROTECT_M90_M80_Manual at: {instructionsService.InstructionsDirPath}");
    }
}
