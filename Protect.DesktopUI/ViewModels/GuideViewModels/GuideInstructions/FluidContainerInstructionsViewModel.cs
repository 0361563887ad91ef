/*
 * Backs the fluid-container step of the guide with a localized title and a video located by file
 * name in the instruction service. PlayVideo hands the path to the operating shell so the default
 * handler plays it. An unlisted file or a failed start only produces a log entry.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.GuideInstructions;

public class FluidContainerInstructionsViewModel : ViewModelBase, IFluidContainerInstructionsViewModel
{
    private readonly ILogger<FluidContainerInstructionsViewModel> logger;
    private readonly IInstructionsService instructionsService;
    private const string VideoFileName = "TestVideo_2";

    public FluidContainerInstructionsViewModel(
        ILogger<FluidContainerInstructionsViewModel> logger,
        IInstructionsService instructionsService)
    {
        this.logger = logger;
        this.instructionsService = instructionsService;
    }

    public string Title => Localizer.Instance["InstallationOfFluids"];

    /// <summary>
    /// Computed on each access: the first file whose name matches ignoring case, or null when the
    /// service lists none.
    /// </summary>
    public string? VideoPath => instructionsService.GetInstructionFiles().FirstOrDefault(x => x.FileName.Equals(VideoFileName, StringComparison.OrdinalIgnoreCase))?.FilePath;

    public void PlayVideo()
    {
        // A null result leads straight to the else branch's error log, and no process is
        // attempted.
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
            logger.LogError("Could not find file with filename: TestVideo_2");
    }
}
