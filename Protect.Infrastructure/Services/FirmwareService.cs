/*
 * Finds firmware images by scanning two folders for ".app" files, one under the current working
 * directory and one at a fixed development path. Each file name containing three
 * underscore-separated numbers becomes a Firmware with the parsed version and the file's full
 * path. Results from both folders are merged and sorted newest first, so the latest firmware is
 * the head of the list.
 */
using Microsoft.Extensions.Logging;
using Protect.Architecture.Models;
using Protect.Architecture.Services;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Protect.Infrastructure.Services;

public class FirmwareService : IFirmwareService
{
    private readonly ILogger<FirmwareService> logger;

    private static readonly string RelativeFirmwareDirPath = Path.Combine("Resources", "Firmwares");
    /// <summary>
    /// The three groups capture major, minor and patch; the match is unanchored, so "fw_1_12_3"
    /// yields 1, 12 and 3 from the first such run anywhere in the name.
    /// </summary>
    private const string VersionRegex = @"(\d+)_(\d+)_(\d+)";
    public const string FirmwareDirPath_Development = @"C:\Sandbox\iS2\Firmware";

    public FirmwareService(ILogger<FirmwareService> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Recomputed on every access, so it follows the current directory at call time.
    /// </summary>
    public static string FirmwareDirPath => Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), RelativeFirmwareDirPath));

    public Firmware GetLatestFirmware()
    {
        List<Firmware> firmwares = GetAvailableFirmwares().ToList();

        // Reached when neither folder yields a parseable firmware file, in which case null is
        // returned.
        if (firmwares.Count == 0)
        {
            logger.LogError("Directory do not exist: " + FirmwareDirPath);
            return null;
        }
        firmwares.Sort(VersionCompareDescending);
        return firmwares.FirstOrDefault();
    }

    public IReadOnlyList<Firmware> GetAvailableFirmwares()
    {
        List<Firmware> firmwares = new();
        AddFirmwareFiles(firmwares, FirmwareDirPath);
        // Both folders are added with no de-duplication, so the same version can appear twice.
        AddFirmwareFiles(firmwares, FirmwareDirPath_Development);
        firmwares.Sort(VersionCompareDescending);

        return firmwares;
    }

    private static void AddFirmwareFiles(List<Firmware> firmwares,string firmwareDirPath)
    {
        if (!Directory.Exists(firmwareDirPath))
        {
            return;
        }
        foreach (FileInfo fileInfo in Directory.GetFiles(firmwareDirPath)
                            .Select(x => new FileInfo(x)))
        {
            if (!fileInfo.Extension.Equals(".app", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            // Cuts the extension by its length, e.g. "fw_2_0_1.app" becomes "fw_2_0_1".
            string fileNameWithoutExtension = fileInfo.Name[..^fileInfo.Extension.Length];
            Regex regex = new Regex(VersionRegex);
            Match match = regex.Match(fileNameWithoutExtension);

            if (match is not null && match.Success)
            {
                GroupCollection groups = match.Groups;
                // Four groups means the whole match plus three captures; a number too large for
                // int fails TryParse and the file is skipped.
                if (groups is not null && groups.Count == 4 &&
                    int.TryParse(match.Groups[1].Value, out int major) &&
                    int.TryParse(match.Groups[2].Value, out int minor) &&
                    int.TryParse(match.Groups[3].Value, out int patch)
                    )
                {
                    FirmwareVersion firmwareVersion = new FirmwareVersion(major, minor, patch);
                    firmwares.Add(new Firmware(firmwareVersion, fileInfo.FullName));
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 when a is older, which places older versions later and gives a newest-first order;
    /// equal versions compare as 0.
    /// </summary>
    private static int VersionCompareDescending(Firmware a, Firmware b)
    {
        if (a.FirmwareVersion.IsOlderThan(b.FirmwareVersion))
        {
            return 1;
        }
        if (b.FirmwareVersion.IsOlderThan(a.FirmwareVersion))
        {
            return -1;
        }

        return 0;
    }
}
