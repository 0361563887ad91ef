/*
 * Holds shot settings as plain properties, and DataConfig.ShotConfig stores an array of them that
 * is empty by default. The two volume fields and ShotCfgVisibilityCm are ushort, and the rest are
 * single bytes.
 */
namespace Protect.DeviceCommunication.Architecture.Models
{
    public class ShotConfig
    {
        public byte ShotType { get; set; }
        public byte ShotTriggerInputs { get; set; }
        public byte ShotDisableInput { get; set; }
        public byte ShotTriggerRemote { get; set; }
        public ushort ShotCfgVolumeM3 { get; set; }
        public ushort ShotCfgVolumeM3_max { get; set; }
        public byte ShotCfgPulseDuration { get; set; }
        public ushort ShotCfgVisibilityCm { get; set; }
        public byte ShotCfgTurbo { get; set; }
        public byte ShotDelay { get; set; }
    }
}
