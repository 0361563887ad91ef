/*
 * Exposes three directory paths and a list of InstructionsFile entries.
 */
using Protect.Architecture.Models;

namespace Protect.Architecture.Services;

public interface IInstructionsService
{
    string InstructionsDirPath { get; }
    string FirmwareDirPath { get; }
    string InstallerDirPath { get; }
    List<InstructionsFile> GetInstructionFiles();
}
