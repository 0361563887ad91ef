/*
 * Wraps an instructions file for a list and opens it through a callback supplied by its owner.
 * Type checks ignore case, so "MP4" counts as media and "Pdf" as PDF. Any other type is neither.
 */
using System;
using Protect.Architecture.Models;

namespace Protect.DesktopUI.ViewModels.Templates;

public class InstructionTemplate
{
    private readonly InstructionsFile instructionsFile;
    private readonly Action<InstructionTemplate> openFileAction;

    public InstructionTemplate(InstructionsFile instructionsFile, Action<InstructionTemplate> openFileAction)
    {
        this.instructionsFile = instructionsFile;
        this.openFileAction = openFileAction;
    }

    public string Name => instructionsFile.FileName;

    public string Type => instructionsFile.Type;

    public bool IsMediaType => Type.Equals("mp4", StringComparison.OrdinalIgnoreCase);
    
    public bool IsPdfType => Type.Equals("pdf", StringComparison.OrdinalIgnoreCase);

    public string FilePath => instructionsFile.FilePath;
    
    public void OpenFile()
    {
        openFileAction.Invoke(this);
    }
}
