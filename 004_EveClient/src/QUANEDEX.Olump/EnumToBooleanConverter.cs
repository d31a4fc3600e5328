using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Bindet eine Auswahl (z. B. Optionsfelder) an einen Aufzählungswert: ausgewählt, wenn der Wert dem Parameter
    /// (dem Namen eines Werts) entspricht; die Auswahl setzt den Wert.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.Equals(Enum.Parse(value.GetType(), (string)parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? Enum.Parse(targetType, (string)parameter) : DependencyProperty.UnsetValue;
        }
    }
}
