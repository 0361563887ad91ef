/*
 * Trigger sources, running from Primary = 0 to Disable = 5.
 */
namespace Protect.Architecture.Models.Enums
{
    public enum TriggerType
    {
        Primary = 0,
        Secondary,
        Fire,
        Tamper,
        Aux,
        Disable
    }
}
