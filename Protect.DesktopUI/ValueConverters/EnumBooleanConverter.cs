/*
 * Converts between an enum value and a checked state, with the compared value passed as the
 * converter parameter.
 */
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace Protect.DesktopUI.ValueConverters
{
    public class EnumBooleanConverter : IValueConverter
    {
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture)
		{
			return value?.Equals(parameter) ?? false;
		}

		public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture)
		{
			if (value is not bool isChecked)
			{
				return null;
			}
			// Unchecking returns DoNothing so the source keeps its value. Checking writes the
			// parameter.
			if (isChecked == false)
			{
				return Avalonia.Data.BindingOperations.DoNothing;
			}
			return parameter;
		}
	}
}
