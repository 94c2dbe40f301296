/*
 * Binding converter that makes an element Visible only when the bound ServoAxis value reaches the
 * threshold given as the converter parameter. A null, unparsable or too small value gives
 * Collapsed. ConvertBack returns null, so the binding is only useful one way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ServoView.View.SerialConnConfig
{
    public class VisiblityConvert : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return Visibility.Collapsed;
            }
            if (Enum.TryParse(value.ToString(), out Servo.BaseTool.Enum.ServoAxis result) && int.TryParse(parameter.ToString(), out int show))
            {
                // The enum value is shifted by one before the comparison. With parameter 2, an
                // axis whose underlying value is 1 gives 1 + 1 = 2 and is Visible, while
                // underlying value 0 gives 1 and is Collapsed.
                if ((int)result + 1 >= show)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
