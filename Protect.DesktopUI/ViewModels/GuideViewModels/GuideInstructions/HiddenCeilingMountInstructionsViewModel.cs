/*
 * Backs the hidden ceiling-mount step of the guide. Its localized title refers to the installation
 * manual, and its video is found by file name through the instruction service. PlayVideo lets the
 * operating shell open that file with its default handler and logs, rather than throws, when the
 * file is missing or cannot start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class HiddenCeilingMountInstructionsViewModel : ViewModelBase, IHiddenCeilingMountInstructionsViewModel
{
    private readonly ILogger<HiddenCeilingMountInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public HiddenCeilingMountInstructionsViewModel(
        ILogger<HiddenCeilingMountInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["SeeInstallationManual"];

    /// <summary>
    /// Re-evaluated on each read with a case-insensitive match, giving the first listed path or
    /// null.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        if (VideoPath != null)
        {
            // Start errors are logged and swallowed so the guide step stays open.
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
