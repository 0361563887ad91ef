/*
 * Supplies no folders and no files. The three directory properties have no setter or initializer
 * and stay null, and the instruction file list is always empty.
 */
using Protect.Architecture.Models;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;
public class InstructionsServiceStub : IInstructionsService
{
    /// <inheritdoc/>
    public string InstructionsDirPath { get; }
    /// <inheritdoc/>
    public string FirmwareDirPath { get; }
    /// <inheritdoc/>
    public string InstallerDirPath { get; }


    /// <inheritdoc/>
    public List<InstructionsFile> GetInstructionFiles()
    {
        return new List<InstructionsFile>();
    }
}
