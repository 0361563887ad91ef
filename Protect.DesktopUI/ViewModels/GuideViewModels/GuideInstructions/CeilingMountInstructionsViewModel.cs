/*
 * Backs the ceiling-mount step of the guide. Its localized title points to the installation
 * manual, and its video is located by file name through the instruction service. PlayVideo opens
 * that video with the operating shell's default handler. A missing entry or a failed start is
 * logged, never thrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class CeilingMountInstructionsViewModel : ViewModelBase, ICeilingMountInstructionsViewModel
{
    private readonly ILogger<CeilingMountInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public CeilingMountInstructionsViewModel(
        ILogger<CeilingMountInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["SeeInstallationManual"];

    /// <summary>
    /// Each read searches the instruction files again, ignoring case, so the null check in
    /// PlayVideo and its later uses each run a fresh lookup.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        if (VideoPath != null)
        {
            // Exceptions from starting the process are caught here so the guide keeps running.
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
