/*
 * Decides whether a newer installer than the running application exists. It scans a fixed
 * subfolder of the injected service's installer directory for PDF files whose names carry a " -
 * V<major>.<minor>" version. During the scan it keeps only the highest version seen, and it
 * deletes the previously kept file whenever a higher one turns up. The highest version is then
 * compared with the built-in application version 1.14.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Services;

public class InstallerService : IInstallerService
{
    private readonly ILogger<InstallerService> logger;
    private readonly IInstructionsService instructionsService;
    /// <summary>
    /// These two constants are the running application's version, which is compared against the
    /// newest installer found, major first and then minor.
    /// </summary>
    private const byte u8ApplicationVersion_major = 1;
    private const byte u8ApplicationVersion_minor = 14;
    
    public InstallerService(
        ILogger<InstallerService> logger,
        IInstructionsService instructionsService)
    {
        this.instructionsService = instructionsService;
        this.logger = logger;
    }

    public bool IsNewerInstallerAvailable()
    {
        bool bInstallerUpdated = false;

        // The subfolder name is fixed.
        string strInstallerDirPath = Path.Combine(instructionsService.InstallerDirPath, "IntelliSuite 2 Installer");
        if (Directory.Exists(strInstallerDirPath))
        {
            var allFilesInDir = Directory.GetFiles(strInstallerDirPath).Select(x => new FileInfo(x));
            byte installerMaxVersionMajor = 0;
            byte installerMaxVersionMinor = 0;
            FileInfo? latestInstaller = null;

            foreach (var file in allFilesInDir)
            {
                // Both the extension test and the name test are case-sensitive, so only ".pdf"
                // files whose names contain a capitalised "Installer" are considered.
                if (file.Extension == ".pdf" && file.Name.Contains("Installer"))
                {
                    // IntelliSuite 2 installer - V1.30.pdf
                    // Tokenize the string to find version numbers: "1.30" gives major 1, minor 30.
                    // A name without such a version is skipped.
                    string[] version = Path.GetFileNameWithoutExtension(file.Name).Split(" - V").ElementAtOrDefault(1)?.Split('.') ?? [];
                    // Names with fewer than two dot-separated parts, or with parts that don't
                    // parse as 0–255, are skipped, such as "V1.300" or "V1.30 beta". Minor numbers
                    // compare numerically, so "1.9" is minor 9, which is lower than "1.30".
                    if (version.Length < 2 || !byte.TryParse(version[0], out byte newMajor) || !byte.TryParse(version[1], out byte newMinor))
                    {
                        continue;
                    }

                    // Check against maximum version.
                    if (installerMaxVersionMajor > 0)
                    {
                        // Update to newest version if found, and remove obsolete installer.
                        if (newMajor > installerMaxVersionMajor || (newMajor == installerMaxVersionMajor && newMinor > installerMaxVersionMinor))
                        {
                            installerMaxVersionMajor = newMajor;
                            installerMaxVersionMinor = newMinor;
                            if (latestInstaller != null)
                            {
                                // Removes the previously kept installer from disk when a higher
                                // one replaces it. A file lower than the current maximum is never
                                // deleted.
                                latestInstaller.Delete();
                            }
                            latestInstaller = file;
                        }           
                    }
                    else
                    {
                        installerMaxVersionMajor = newMajor;
                        installerMaxVersionMinor = newMinor;
                        latestInstaller = file;
                    }
                }
            }

            // A worked example against 1.14: V1.30 gives true (30 > 14), V2.0 gives true, and V1.9
            // gives false. If no valid installer was found, the major stays 0 and the result is
            // false.
            if (installerMaxVersionMajor != 0 && ( 
                installerMaxVersionMajor > u8ApplicationVersion_major ||
                (installerMaxVersionMajor == u8ApplicationVersion_major && installerMaxVersionMinor > u8ApplicationVersion_minor) ))
            {
                bInstallerUpdated = true;
            }
        }
        else
        {
            // A missing folder is logged as an error and reported as no newer installer.
            logger.LogError($"Directory do not exist: {strInstallerDirPath}");
            return false;
        }

        return bInstallerUpdated;
    }
}
