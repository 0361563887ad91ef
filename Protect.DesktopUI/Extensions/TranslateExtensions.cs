/*
 * Turns device-related enum values into display text through the shared Localizer, with one
 * Translate extension per enum. Each switch maps a value to a resource key and looks it up on
 * every call; nothing is cached here. Any value without its own arm falls back to the "Unknown"
 * key. Several keys differ from the enum names, and some values share a key, so the displayed text
 * alone does not always identify the value.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.Extensions
{
    public static class TranslateExtensions
    {
        /// <summary>
        /// Unknown uses its own "BatteryHealthUnknown" key rather than the fallback "Unknown" key.
        /// Only Ok is upper-cased, using the invariant culture, so a resource text of "Ok" shows as
        /// "OK".
        /// </summary>
        public static string Translate(this BatteryStatus batteryStatus) => batteryStatus switch
        {
            BatteryStatus.Unknown => Localizer.Instance["BatteryHealthUnknown"],
            BatteryStatus.Dead => Localizer.Instance["Dead"],
            BatteryStatus.Poor => Localizer.Instance["Poor"],
            BatteryStatus.Ok => Localizer.Instance["Ok"].ToUpperInvariant(),
            BatteryStatus.Excellent => Localizer.Instance["Excellent"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// The FluidStatus Ok arm reads the same "Ok" key as battery status but does not upper-case
        /// it, so the same word can appear in two casings.
        /// </summary>
        public static string Translate(this FluidStatus fluidTagStatus) => fluidTagStatus switch
        {
            FluidStatus.NeverSeen => Localizer.Instance["NeverSeen"],
            FluidStatus.SeenButMissing => Localizer.Instance["SeenButMissing"],
            FluidStatus.Ok => Localizer.Instance["Ok"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// Keys differ from the enum names in places. WarmingUp reads "WarmUp", Fog and Fire read
        /// "FogActive" and "FireActive", PoweringDown reads "PowerDown", and EOLSelftest_OK drops
        /// its underscore as "EOLSelftestOK". Unknown and the fallback arm produce the same text.
        /// </summary>
        public static string Translate(this DeviceStatus deviceStatus) => deviceStatus switch
        {
            DeviceStatus.Unknown => Localizer.Instance["Unknown"],
            DeviceStatus.Disabled => Localizer.Instance["Disabled"],
            DeviceStatus.WarmingUp => Localizer.Instance["WarmUp"],
            DeviceStatus.ReadyToShoot => Localizer.Instance["ReadyToShoot"],
            DeviceStatus.Fog => Localizer.Instance["FogActive"],
            DeviceStatus.Fire => Localizer.Instance["FireActive"],
            DeviceStatus.ServiceMode => Localizer.Instance["ServiceMode"],
            DeviceStatus.Error => Localizer.Instance["Error"],
            DeviceStatus.BatteryLowNoFog => Localizer.Instance["BatteryLowNoFog"],
            DeviceStatus.PoweringDown => Localizer.Instance["PowerDown"],
            DeviceStatus.EOLWait => Localizer.Instance["EOLWait"],
            DeviceStatus.EOLSelftest => Localizer.Instance["EOLSelftest"],
            DeviceStatus.EOLSelftest_OK => Localizer.Instance["EOLSelftestOK"],
            DeviceStatus.EOLTest => Localizer.Instance["EOLTest"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// TempLow and PartlyReady both map to "WarmUp", so the UI cannot tell them apart.
        /// </summary>
        public static string Translate(this FogStatus fogStatus) => fogStatus switch
        {
            FogStatus.TempLow => Localizer.Instance["WarmUp"],
            FogStatus.PartlyReady => Localizer.Instance["WarmUp"],
            FogStatus.Ready => Localizer.Instance["ReadyToShoot"],
            FogStatus.Fog => Localizer.Instance["FogActive"],
            FogStatus.MaintainFog => Localizer.Instance["MaintainFog"],
            FogStatus.Error => Localizer.Instance["Error"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// Disable reuses the "Disable" key, the same text as InputFunctionality.Disable.
        /// </summary>
        public static string Translate(this TriggerType triggerType) => triggerType switch
        {
            TriggerType.Primary => Localizer.Instance["Primary"],
            TriggerType.Secondary => Localizer.Instance["Secondary"],
            TriggerType.Fire => Localizer.Instance["Fire"],
            TriggerType.Tamper => Localizer.Instance["Tamper"],
            TriggerType.Aux => Localizer.Instance["Aux"],
            TriggerType.Disable => Localizer.Instance["Disable"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// Warning uses the same "Warning" key as the title of the communication warning dialog, so
        /// both show identical text.
        /// </summary>
        public static string Translate(this ShotType shotType) => shotType switch
        {
            ShotType.Standard => Localizer.Instance["Standard"],
            ShotType.Turbo => Localizer.Instance["Turbo"],
            ShotType.Panic => Localizer.Instance["Panic"],
            ShotType.Warning => Localizer.Instance["Warning"],
            ShotType.Inactive => Localizer.Instance["Inactive"],
            _ => Localizer.Instance["Unknown"],
        };

        /// <summary>
        /// The three optional shots share one key and differ only in the appended digit.
        /// OptionalShot2, for example, becomes the localized "OptionalShot" text, a space, then
        /// "2". Fire and Tamper reuse the keys that TriggerType uses.
        /// </summary>
        public static string Translate(this InputFunctionality inputFunctionality) => inputFunctionality switch
        {
            InputFunctionality.NotUsed => Localizer.Instance["NotUsed"],
            InputFunctionality.Disable => Localizer.Instance["Disable"],
            InputFunctionality.MandatoryShot => Localizer.Instance["MandatoryShot"],
            InputFunctionality.OptionalShot1 => $"{Localizer.Instance["OptionalShot"]} 1",
            InputFunctionality.OptionalShot2 => $"{Localizer.Instance["OptionalShot"]} 2",
            InputFunctionality.OptionalShot3 => $"{Localizer.Instance["OptionalShot"]} 3",
            InputFunctionality.Fire => Localizer.Instance["Fire"],
            InputFunctionality.Tamper => Localizer.Instance["Tamper"],
            _ => Localizer.Instance["Unknown"]
        };
    }
}
