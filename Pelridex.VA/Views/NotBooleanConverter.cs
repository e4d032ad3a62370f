/*
 * Inverts a bool in both directions; null or a value that is not a bool throws.
 */
using System.Globalization;

namespace Pelridex.VA.Views;

public class NotBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
}
