/*
 * Shows a DateTime as yyyy-MM-dd and parses text back, both in the invariant culture; a value of
 * any other type throws.
 */
using System.Globalization;

namespace Pelridex.VA.Views;

public class IsoDateConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => DateTime.Parse((string)value, CultureInfo.InvariantCulture);
}
