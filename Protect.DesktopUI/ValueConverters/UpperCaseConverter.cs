/*
 * Shows strings in upper case by the current culture's rules and passes other values through.
 * ConvertBack returns values unchanged.
 */
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace Protect.DesktopUI.ValueConverters
{
    public class UpperCaseConverter : IValueConverter
    {
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture)
		{
			if (value is string text)
			{
				return text.ToUpper();
			}
			return value;
		}

		public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture)
		{
			return value;
		}
	}
}
