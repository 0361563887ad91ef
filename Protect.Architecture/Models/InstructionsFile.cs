namespace Protect.Architecture.Models;

/// <summary>
/// Instructions file containing the name of the file, type and the path.
/// </summary>
public class InstructionsFile(string fileName, string type, string filePath)
{

    #region Public Properties

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    public string FileName { get; set; } = fileName;

    /// <summary>
    /// Gets or sets the type of the file.
    /// </summary>
    public string Type { get; set; } = type;

    /// <summary>
    /// Gets or sets the path to the file.
    /// </summary>
    public string FilePath { get; set; } = filePath;

    #endregion
}
