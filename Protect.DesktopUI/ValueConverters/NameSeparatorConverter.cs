/*
 * Appends ", " to a string for display and trims it again on the way back. Non-string values and
 * non-string targets pass through unchanged.
 */
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace Protect.DesktopUI.ValueConverters
{
    public class NameSeparatorConverter : IValueConverter
    {
		private const string Separator = ", ";

		public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (value is string name && targetType.IsAssignableTo(typeof(string)))
			{
				return name + Separator;
			}
			return value;
		}

		public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (value is string name && targetType.IsAssignableTo(typeof(string)))
			{
				// TrimEnd removes every trailing comma and space, not just one separator, so "Ann,
				// , " becomes "Ann".
				return name.TrimEnd(Separator.ToCharArray());
			}
			return value;
		}
	}
}
