namespace Protect.Architecture.Models;

/// <summary>
/// The <c>Identity</c> class encapsulates the identitiy of the excercised fog machine.
/// </summary>
public class Identity
{
    /// <summary>
    /// Free-text identity fields. All may be null until set.
    /// </summary>
    public string CustomerName { get; set; }

    public string MachineLocation { get; set; }

    public string Street { get; set; }

    public string City { get; set; }
}
