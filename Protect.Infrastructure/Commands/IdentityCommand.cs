/*
 * Command carrying customer name, machine location, street and city for the device with the given
 * serial number.
 */
namespace Protect.Infrastructure.Commands
{
    public class IdentityCommand : BaseCommand
    {
        public IdentityCommand(string serialNumber, string customerName, string machineLocation, string street, string city) : base(serialNumber)
        {
            CustomerName = customerName;
            MachineLocation = machineLocation;
            Street = street;
            City = city;
        }

        /// <summary>
        /// These four properties have public setters, so their values can change after
        /// construction.
        /// </summary>
        public string CustomerName { get; set; }

        public string MachineLocation { get; set; }

        public string Street { get; set; }

        public string City { get; set; }
    }
}
