/*
 * Command that carries a full date and time for the device with the given serial number, split
 * into separate byte fields plus a ushort year.
 */
namespace Protect.Infrastructure.Commands
{
    public class ClockCommand : BaseCommand
    {
        /// <summary>
        /// Values are stored exactly as given, with no range check; only the year needs more than a
        /// byte.
        /// </summary>
        public ClockCommand(string serialNumber, byte second, byte minute, byte hour, byte weekday, byte day, byte month, ushort year) : base(serialNumber)
        {
            u8Second = second;
            u8Minute = minute;
            u8Hour = hour;
            u8Weekday = weekday;
            u8Day = day;
            u8Month = month;
            u16Year = year;
        }

        public byte u8Second { get; }

        public byte u8Minute { get; }

        public byte u8Hour { get; }

        public byte u8Weekday { get; }

        public byte u8Day { get; }

        public byte u8Month { get; }

        public ushort u16Year { get; }
    }
}
