using System.Globalization;

namespace Pelridex.VA.Views;

/// <summary>
/// Colours a change of score: green when it rose, red when it fell, black otherwise.
/// </summary>
public class AscentDescentConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not int delta || delta == 0)
            return Colors.Black;

        return delta > 0 ? Colors.Green : Colors.Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
