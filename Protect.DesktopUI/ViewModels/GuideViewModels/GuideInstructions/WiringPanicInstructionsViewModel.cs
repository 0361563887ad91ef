/*
 * Backs the panic-wiring step of the guide with a localized heading and a video found by file name
 * in the instruction service. PlayVideo starts the file through the operating shell so the
 * system's default program plays it. A missing entry or a failed launch is logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class WiringPanicInstructionsViewModel : ViewModelBase, IWiringPanicInstructionsViewModel
{
    private readonly ILogger<WiringPanicInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_1";

    public WiringPanicInstructionsViewModel(
        ILogger<WiringPanicInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["WiringPanic_TopText"];

    /// <summary>
    /// Evaluated fresh on every read: a case-insensitive name match over the instruction files,
    /// giving the first path found or null.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        if (VideoPath != null)
        {
            // A failed launch is logged and swallowed so the guide keeps running.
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
