/*
 * Report kinds with explicit values: Installation = 0 and Service = 1.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum ReportType
    {
        Installation = 0,
        Service = 1,
    }
}
