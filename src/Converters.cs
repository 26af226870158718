/*
 * Two WPF binding converters whose ConvertBack returns false: one maps text to a has-content flag,
 * the other scales a number.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace QuasaNor
{
    [ValueConversion(typeof(string), typeof(bool))]
    class convertorTextToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, non-string and empty values give false; any other string, even whitespace
            // only, gives true.
            string transitionText = value as string;
            if (string.IsNullOrEmpty(transitionText)) { return false; } else { return true; }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

    [ValueConversion(typeof(double), typeof(GridLength))]
    class converterCastGridHeight : IValueConverter
    {

        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            double valueAsDouble = (double)value;
            // The value must be a boxed double; parameter "h" passes it through unchanged, while
            // any other string or a null parameter yields 70 percent, so 200 becomes 140.
            if ((string)parameter == "h") { return valueAsDouble; } else { return 0.7 * valueAsDouble; }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

}
