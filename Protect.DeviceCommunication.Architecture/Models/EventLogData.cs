/*
 * Holds one log record as a mutable struct; reading an element of MachineData.EventLogs, which has
 * 1024 entries, into a local copies it, so edits to that local do not reach the array.
 */
namespace Protect.DeviceCommunication.Architecture.Models
{
    public struct EventLogData
    {
        public byte LogType { get; set; }
        public byte RTC_Hour { get; set; }
        public byte RTC_Minute { get; set; }
        public byte RTC_Second { get; set; }
        public byte RTC_Day { get; set; }
        public byte RTC_Month { get; set; }
        public ushort RTC_Year { get; set; }
        public byte State_Main { get; set; }
        public byte State_Fog { get; set; }
        public byte DigitalInputs { get; set; }
        public byte DigitalOutputs { get; set; }
        public ushort HeaterTemperature { get; set; }
        public ushort Value_1 { get; set; }
        public ushort Value_2 { get; set; }
        public string EventLogText { get; set; }
    }
}
