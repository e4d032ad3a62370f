using System.Globalization;

namespace Pelridex.VA.Languages
{
    /// <summary>
    /// Shows a culture by its native name, and null as the device's language.
    /// </summary>
    public class CultureInfoLangConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is CultureInfo c ? c.NativeName : $"({CultureInfo.InstalledUICulture.NativeName})";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
