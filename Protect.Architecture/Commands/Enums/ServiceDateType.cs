/*
 * Distinguishes three kinds of service-related date: service, fluid and battery.
 */
namespace Protect.Architecture.Commands.Enums;

public enum ServiceDateType
{
    Service,
    Fluid,
    Battery
}
