using Protect.Architecture.Models.Enums;

namespace Protect.Architecture.Models;

/// <summary>
/// The <c>DeviceFluid</c> class encapsulates the container of fluid for the fog machine.
/// </summary>
public class DeviceFluid
{
    /// <summary>
    /// Gets the number of shots left.
    /// </summary>
    public int? ShotsLeft { get; set; }

    /// <summary>
    /// Gets the level of the fluid.
    /// </summary>
    public int? FluidLevel { get; set; }

    /// <summary>
    /// Gets the maximum level of the fluid.
    /// </summary>
    public int? FluidLevelMax { get; set; }

    /// <summary>
    /// Gets the status of the fluid.
    /// </summary>
    public FluidStatus? FluidStatus { get; set; }
}
