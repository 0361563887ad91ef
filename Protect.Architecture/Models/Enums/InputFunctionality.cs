/*
 * Roles an input can take, running from NotUsed = 0 to Tamper = 7.
 */
namespace Protect.Architecture.Models.Enums;

public enum InputFunctionality
{
    NotUsed = 0,
    Disable,
    MandatoryShot,
    OptionalShot1,
    OptionalShot2,
    OptionalShot3,
    Fire,
    Tamper
}
