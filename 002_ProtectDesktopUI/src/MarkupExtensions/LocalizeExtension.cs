using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.MarkupExtensions
{
    public class LocalizeExtension : MarkupExtension
    {
        public LocalizeExtension(string key)
        {
            Key = key;
        }
        public LocalizeExtension(string key, IValueConverter valueConverter)
        {
            Key = key;
            ValueConverter = valueConverter;
        }

        public string Key { get; set; }
        public string? Context { get; set; }
        public IValueConverter? ValueConverter { get; set; }

        /// <summary>
        /// The key becomes an indexer path on Localizer.Instance. For example, Context "Menu" with
        /// Key "Open" gives "[Menu/Open]". A blank or whitespace Context is ignored.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string key = Key;
            if (!string.IsNullOrWhiteSpace(Context))
            {
                key = Context + "/" + Key;
            }

            // OneWay reflection binding rather than a fixed string, so the text is read through
            // the binding instead of being copied once.
            var reflectionBindingExtension = new ReflectionBindingExtension($@"[{key}]")
            {
                Mode = BindingMode.OneWay,
                Source = Localizer.Instance
            };

            // The converter runs on the translated text, not on the key.
            if (ValueConverter != null)
            {
                reflectionBindingExtension.Converter = ValueConverter;
            }

            return reflectionBindingExtension.ProvideValue(serviceProvider);
        }
    }
}
