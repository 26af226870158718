/*
 * Inverts a boolean for data binding: Convert returns the negation of the bound bool, and
 * ConvertBack ignores its input and always returns false.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace QuasaNor
{
    class converterNot : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible = (bool)value;
            return !isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
