/*
 * Resolves the folders for instruction documents, firmware files and installers, and lists the
 * instruction documents found on disk. The instruction and firmware paths are rebuilt from the
 * current working directory on every read, so they follow any change to that directory. The
 * installer path is the user's desktop folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Protect.Architecture.Models;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Services;

public class InstructionsService : IInstructionsService
{
    private readonly ILogger<InstructionsService> logger;
    
    private static readonly string RelativeInstructionsDirPath = Path.Combine("Resources", "Instructions");
    private static readonly string RelativeFirmwareDirPath =     Path.Combine("Resources", "Firmwares");
    private string RelativeInstallerDirPath = "Downloads";

    public InstructionsService(
        ILogger<InstructionsService> logger)
    {
        this.logger = logger;
    }

    public string InstructionsDirPath
    {
        get
        {
            return Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), RelativeInstructionsDirPath));
        }
    }

    public string FirmwareDirPath
    {
        get
        {
            return Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), RelativeFirmwareDirPath));
        }
    }

    public string InstallerDirPath
    {
        get
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }
    }

    public List<InstructionsFile> GetInstructionFiles()
    {
        if (!Directory.Exists(InstructionsDirPath))
        {
            logger.LogError($"Directory do not exist: {InstructionsDirPath}");
            // A missing folder is logged, and the caller gets an empty list rather than an
            // exception.
            return new List<InstructionsFile>();
        }

        // Only files directly inside the folder are listed; subfolders are not searched.
        var allFilesInDir = Directory.GetFiles(InstructionsDirPath).Select(x => new FileInfo(x));

        var res = new List<InstructionsFile>();

        foreach (var file in allFilesInDir)
        {
            // This line strips the extension, so "Manual.pdf" gives the name "Manual" and the type
            // "pdf". A file without an extension keeps its full name and gets an empty type.
            string name = file.Name.Remove(file.Name.Length - file.Extension.Length);
            string type = file.Extension.TrimStart('.');

            res.Add(new InstructionsFile(name, type, file.FullName));
        }

        return res;
    }
}
