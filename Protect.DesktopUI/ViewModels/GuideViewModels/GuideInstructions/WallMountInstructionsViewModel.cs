/*
 * Backs the wall-mount step of the guide with a localized title pointing to the installation
 * manual and a video located by name in the instruction service. PlayVideo opens the video through
 * the operating shell's default handler. An unlisted file or a failed start ends in a log entry
 * instead of an exception.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class WallMountInstructionsViewModel : ViewModelBase, IWallMountInstructionsViewModel
{
    private readonly ILogger<WallMountInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public WallMountInstructionsViewModel(
        ILogger<WallMountInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["SeeInstallationManual"];

    /// <summary>
    /// No caching: every access searches the instruction files again, ignoring case, and returns
    /// the first match or null.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        if (VideoPath != null)
        {
            // Errors from launching the shell handler are caught so the step remains usable.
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
