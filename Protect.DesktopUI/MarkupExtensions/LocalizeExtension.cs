/*
 * Turns localization keys written in markup into bindings on the shared Localizer. The first
 * LocalizeExtension binds straight to the Localizer indexer and can prefix the key with a context.
 * The reactive variant binds to the data context itself. It treats that value as a key, wraps it
 * in a TranslationObservable and flattens it with ObservableConverters.Concat. Every
 * TranslationObservable listens to ObservableSingleton<Unit>.Shared, so a Trigger on that instance
 * makes each live one re-read its key and publish only when the text changed.
 */
using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Protect.DesktopUI.Localization;
using Avalonia;
using Avalonia.Reactive;
using ReactiveUI;
using System.Globalization;
using System.Reactive;
using System.Collections.Generic;
using System.Reactive.Disposables;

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

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A blank or whitespace Context leaves the key unchanged. Context "Settings" with Key
            // "Title" gives "Settings/Title".
            string key = Key;
            if (!string.IsNullOrWhiteSpace(Context))
            {
                key = Context + "/" + Key;
            }

            // The brackets make the path an indexer access, so "[Settings/Title]" reads
            // Localizer.Instance["Settings/Title"]. OneWay means the view never writes back.
            var reflectionBindingExtension = new ReflectionBindingExtension($@"[{key}]")
            {
                Mode = BindingMode.OneWay,
                Source = Localizer.Instance
            };

            // Without a converter, the raw indexer value reaches the target.
            if (ValueConverter != null)
            {
                reflectionBindingExtension.Converter = ValueConverter;
            }

            return reflectionBindingExtension.ProvideValue(serviceProvider);
        }
    }
}

namespace Protect.DesktopUI.MarkupExtensions.Reactive
{
    public class LocalizeExtension : ReflectionBinding
    {
        private static readonly FuncValueConverter<string, string?> s_translateConverter = CreateTranslateConverter();

        private static FuncValueConverter<string, string?> CreateTranslateConverter()
        {
            // A null key yields no observable, so the outer converter returns null and does not
            // subscribe.
            var observableConverter = new FuncValueConverter<string, IObservable<string>>(k =>
            {
                if (k is null)
                {
                    return default;
                }

                return new TranslationObservable(k);
            });
            var concatConverter = ObservableConverters.Concat<string?>();

            // Concat subscribes and disposes at once, so the result is only what the observable
            // pushes during that synchronous subscription, or null.
            return new FuncValueConverter<string, string?>(k => observableConverter.Convert(k, typeof(string), null!, CultureInfo.InvariantCulture) is { } observable ? concatConverter.Convert(observable, observable.GetType(), null!, CultureInfo.InvariantCulture) as string : default);
        }

        /// <summary>
        /// The path "." binds to the data context itself, so the bound value serves as the key.
        /// </summary>
        public LocalizeExtension() : base(".")
        {
            Mode = BindingMode.OneWay;
            ValueConverter = s_translateConverter;
            var valueConverter = new FuncValueConverter<string, string?>(k => s_translateConverter.Convert(k, typeof(string), null!, CultureInfo.InvariantCulture) as string);
            // MultiValueConverter only forwards to valueConverter, which in turn forwards to the
            // shared static converter.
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

            // The translation is read once up front so OnValueChanged has a value to compare
            // against.
            currentTranslation = UpdateValue();

            // This subscription to the shared trigger is released only in Unsubscribed, when the
            // last observer of this instance leaves.
            subscription = ObservableSingleton<Unit>.Shared.Subscribe(OnValueChanged);
        }

        private string? UpdateValue()
        {
            return Localization.Localizer.Instance[translationKey];
        }

        private void OnValueChanged(Unit obj)
        {
            var newValue = UpdateValue();

            // The comparison is ordinal, so a trigger that leaves the text unchanged publishes
            // nothing.
            if (string.Equals(currentTranslation, newValue, StringComparison.Ordinal))
            {
                return;
            }

            currentTranslation = newValue;

            PublishNext(currentTranslation);
        }

        protected override void Unsubscribed()
        {
            base.Unsubscribed();
            subscription.Dispose();
        }
    }

    public class ObservableSingleton<T> : LightweightObservableBase<T>
    {
        public void Trigger(T value) => PublishNext(value);

        /// <summary>
        /// There is one process-wide instance, and Trigger on it reaches every subscribed
        /// TranslationObservable.
        /// </summary>
        public static ObservableSingleton<T> Shared { get; } = new ObservableSingleton<T>();
    }

    /// <summary>
    /// Stands in for Avalonia's LightweightObservableBase, which Avalonia 12 keeps internal: every
    /// subscriber receives what PublishNext pushes, and Unsubscribed runs once the last one leaves.
    /// </summary>
    public abstract class LightweightObservableBase<T> : IObservable<T>
    {
        /// <summary>
        /// Access is guarded by locking the list itself. The same observer may appear twice, and
        /// each Remove takes out one entry.
        /// </summary>
        private readonly List<IObserver<T>> observers = new();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (observers)
                observers.Add(observer);

            return Disposable.Create(() =>
            {
                bool last;
                lock (observers)
                    last = observers.Remove(observer) && observers.Count == 0;
                if (last)
                    Unsubscribed();
            });
        }

        protected void PublishNext(T value)
        {
            IObserver<T>[] current;
            // Observers are notified from a snapshot taken outside the lock, so an observer can
            // unsubscribe inside OnNext without disturbing the loop.
            lock (observers)
                current = observers.ToArray();
            foreach (IObserver<T> observer in current)
                observer.OnNext(value);
        }

        protected virtual void Unsubscribed() { }
    }

    /// <summary>
    /// Converters over observables.
    /// </summary>
    public static class ObservableConverters
    {
        /// <summary>
        /// Flattens an observable into the latest value it publishes while being subscribed to,
        /// or the default when it publishes none.
        /// </summary>
        public static IValueConverter Concat<T>() => new FuncValueConverter<IObservable<T>, T?>(observable =>
        {
            T? latest = default;
            // A null observable yields default without any subscription.
            observable?.Subscribe(value => latest = value).Dispose();
            return latest;
        });
    }

    /// <summary>
    /// Applies one value converter to a binding's value.
    /// </summary>
    public class MultiValueConverter : IValueConverter
    {
        private readonly IValueConverter converter;

        public MultiValueConverter(IValueConverter converter)
        {
            this.converter = converter;
        }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => converter.Convert(value, targetType, parameter, culture);

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => converter.ConvertBack(value, targetType, parameter, culture);
    }
}
