/*
 * Backs the battery installation step of the guide with a localized title and a video found by
 * file name in the instruction service. PlayVideo passes the path to the operating shell, so the
 * system's default handler opens the file. If the file is not listed or fails to start, the error
 * is logged rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class BatteryInstructionsViewModel : ViewModelBase, IBatteryInstructionsViewModel
{
    private readonly ILogger<BatteryInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public BatteryInstructionsViewModel(
        ILogger<BatteryInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["InstallationOfBattery"];

    /// <summary>
    /// Recomputed on every read: a case-insensitive search that returns the first matching file's
    /// path, or null when none is listed.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        if (VideoPath != null)
        {
            // UseShellExecute lets the path itself be started, so the OS chooses the program from
            // the file type.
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
