/*
 * Command that carries one EnergySavingMode value for the device with the given serial number;
 * LookAhead stays false.
 */
using Protect.Architecture.Models.Enums;

namespace Protect.Infrastructure.Commands
{
    public class EnergyModeCommand : BaseCommand
    {
        public EnergyModeCommand(string serialNumber, EnergySavingMode energySavingMode) : base(serialNumber)
        {
            EnergySavingMode = energySavingMode;
        }
        public EnergySavingMode EnergySavingMode { get; }
    }
}
