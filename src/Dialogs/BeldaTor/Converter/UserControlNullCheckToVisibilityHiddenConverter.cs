/*
 * Maps a bound UserControl to a Visibility: null gives Collapsed and any other value gives
 * Visible, so absent content takes no layout space. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PritaNix.Controls.Dialogs.BeldaTor.Converter;

[ValueConversion(typeof(UserControl), typeof(Visibility))]
public class UserControlNullCheckToVisibilityHiddenConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		if (value == null)
		{
			return Visibility.Collapsed;
		}
		return Visibility.Visible;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}
}
