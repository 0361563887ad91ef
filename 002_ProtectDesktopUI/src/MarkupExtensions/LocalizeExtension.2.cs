using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Reactive;
using ReactiveUI;
using System;
using System.Globalization;
using System.Reactive;

namespace Protect.DesktopUI.MarkupExtensions
{
    /// <summary>
    /// Binds to the current value ("." path) one-way and shows that value as a translation key's
    /// localized text.
    /// </summary>
    public class LocalizeExtension : ReflectionBindingExtension
    {
        private static readonly FuncValueConverter<string, string?> s_translateConverter = CreateTranslateConverter();

        private static FuncValueConverter<string, string?> CreateTranslateConverter()
        {
            // A null key yields no observable, so the outer converter returns null instead of
            // subscribing.
            var observableConverter = new FuncValueConverter<string, IObservable<string>>(k =>
            {
                if (k is null)
                {
                    return default;
                }

                return new TranslationObservable(k);
            });
            var concatConverter = ObservableConverters.Concat<string?>();

            // Concat flattens the observable into its latest string; "as string" gives null for
            // any other result.
            return new FuncValueConverter<string, string?>(k => observableConverter.Convert(k, k.GetType(), null!, CultureInfo.InvariantCulture) is { } observable ? concatConverter.Convert(observable, observable.GetType(), null!, CultureInfo.InvariantCulture) as string : default);
        }

        public LocalizeExtension() : base(".")
        {
            Mode = BindingMode.OneWay;
            ValueConverter = s_translateConverter;
            var valueConverter = new FuncValueConverter<string, string?>(k => s_translateConverter.Convert(k, k.GetType(), null!, CultureInfo.InvariantCulture));
            Converter = new MultiValueConverter(valueConverter);
        }

        public IValueConverter? ValueConverter { get; set; }
    }

    public class TranslationObservable : LightweightObservableBase<string>
    {
        private readonly IDisposable subscription;
        private readonly string translationKey;
        private string? currentTranslation;

        public TranslationObservable(string translationKey)
        {
            this.translationKey = translationKey;

            // The first value is read up front so currentTranslation is set before any trigger
            // fires.
            currentTranslation = UpdateValue();

            // Every translation listens to one shared trigger; calling Trigger on
            // ObservableSingleton<Unit>.Shared re-reads all keys.
            subscription = ObservableSingleton<Unit>.Shared.Subscribe(OnValueChanged);
        }

        private string? UpdateValue()
        {
            return Localization.Localizer.Instance[translationKey];
        }

        private void OnValueChanged(Unit obj)
        {
            var newValue = UpdateValue();

            // Ordinal comparison: unchanged text is not republished, so bindings are not refreshed
            // without need.
            if (string.Equals(currentTranslation, newValue, StringComparison.Ordinal))
            {
                return;
            }

            currentTranslation = newValue;

            PublishNext(currentTranslation);
        }

        /// <summary>
        /// Disposing the shared-trigger subscription stops the process-wide singleton from keeping
        /// and calling this instance.
        /// </summary>
        protected override void Unsubscribed()
        {
            base.Unsubscribed();
            subscription.Dispose();
        }
    }

    /// <summary>
    /// Shared is one instance per T for the whole process; Trigger pushes a value to every current
    /// subscriber.
    /// </summary>
    public class ObservableSingleton<T> : LightweightObservableBase<T>
    {
        public void Trigger(T value) => PublishNext(value);

        public static ObservableSingleton<T> Shared { get; } = new ObservableSingleton<T>();
    }
}
