/*
 * Unlike the mandatory shot, an optional shot holds a single nullable trigger input instead of a
 * set.
 */
namespace Protect.Architecture.Models;

public class OptionalShotConfiguration(int shotIndex) : ShotConfiguration(shotIndex)
{
    public int? TriggerInput { get; set; }

    public int? VolumeToCover { get; set; }

    public int? Visibility { get; set; }

    public int? VolumeToCoverMax { get; set; }
}
