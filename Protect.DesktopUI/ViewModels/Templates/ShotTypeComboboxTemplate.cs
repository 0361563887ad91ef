/*
 * Pairs display text with a ShotType so a combobox can show the text while binding the enum value.
 */
using Protect.Architecture.Models.Enums;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class ShotTypeComboboxTemplate : ViewModelBase
    {
        public ShotTypeComboboxTemplate(string text, ShotType shotType)
        {
            Text = text;
            ShotType = shotType;
        }

        public string Text { get; }

        public ShotType ShotType { get; }
    }
}
