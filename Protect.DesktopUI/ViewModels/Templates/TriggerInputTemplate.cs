/*
 * Combobox entry for a zero-based trigger input number, labelled one-based with a TriggerType
 * name, e.g. 0 becomes "Trigger 1 - " plus the first value.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;
using System;
using System.Linq;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class TriggerInputTemplate : ViewModelBase
    {
        public TriggerInputTemplate(int triggerInput)
        {
            TriggerInput = triggerInput;
        }

        public int TriggerInput { get; }

        public string Text =>  $"{Localizer.Instance["Trigger"]} {TriggerInput + 1} - {InputType}";

        /// <summary>
        /// Takes the TriggerType at this position in ascending enum value order; beyond the range
        /// the nullable cast gives null, so Text ends with an empty name.
        /// </summary>
        private TriggerType? InputType => Enum.GetValues<TriggerType>().Cast<TriggerType?>().ElementAtOrDefault(TriggerInput);
    }
}
