/*
 * Backs the standard-wiring step of the guide with a localized heading and a video located by file
 * name through the instruction service. PlayVideo hands the path to the operating shell, which
 * opens it with the default program. Any failure to find or start the file is logged rather than
 * thrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class WiringStandardInstructionsViewModel : ViewModelBase, IWiringStandardInstructionsViewModel
{
    private readonly ILogger<WiringStandardInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public WiringStandardInstructionsViewModel(
        ILogger<WiringStandardInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["WiringStandard_TopText"];

    /// <summary>
    /// Looked up again on each access, ignoring case; null when the service lists no file with this
    /// name.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        // A null path skips the launch entirely and goes to the else branch's error log.
        if (VideoPath != null)
        {
            try
            {
                using Process process = new Process { StartInfo = new ProcessStartInfo(VideoPath) { UseShellExecute = true } };
                process.Start();
            }
            catch (Exception e)
            {
                logger.LogError(e, "Error happened while trying to open file: " + VideoPath);
            }
        }
        else
            logger.LogError("Could not find file with filename: TestVideo_1");
    }
}
