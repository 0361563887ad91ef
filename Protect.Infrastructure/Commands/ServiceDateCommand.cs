/*
 * Holds the date to record and which kind of date it is. ServiceDateCommandHandler uses only the
 * year, month and day of Date and turns the kind into a device number.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Commands.Enums;
using System;

namespace Protect.Infrastructure.Commands
{
    public class ServiceDateCommand : BaseCommand
    {
        public ServiceDateCommand(string serialNumber, DateTimeOffset date, ServiceDateType serviceDateType) : base(serialNumber)
        {
            Date = date;
            ServiceDateType = serviceDateType;
        }

        public DateTimeOffset Date { get; }
        public ServiceDateType ServiceDateType { get; }
    }
}
