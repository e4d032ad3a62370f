using System.Globalization;

namespace Pelridex.VA.Views;

/// <summary>
/// Colours a VAS score: green for 20/40 (VAS 85) or better, red below, black for none.
/// </summary>
public class GoodBadVisionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not int vas)
            return Colors.Black;

        return vas >= 85 ? Colors.Green : Colors.Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
