/*
 * Turns an element's actual width into a fixed horizontal offset for a popup in a multi-binding,
 * in one direction only. If any bound value is still unset it returns NaN. Otherwise the first two
 * values are read as doubles and the offset is picked from the width alone.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace CynoTo.Handlers
{
    class CenterPopupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Until every binding has resolved, some value is UnsetValue and casting it to double
            // would throw, so NaN is returned instead.
            if (values.FirstOrDefault(v => v == DependencyProperty.UnsetValue) != null)
            {
                return double.NaN;
            }

            double result;
            double actualWidth = (double)values[0];
            double actualHeight = (double)values[1];


            // Widths fall into 10-unit bands, each starting at its lower bound: 73 lands in
            // [70,80) and gives -20, 105 gives 0, and 120 or more gives 10.
            if (actualWidth < 40)
            {
                result = -40;
            }
            else if (actualWidth >= 40 && actualWidth < 50)
            {
                result = -35;
            }
            else if (actualWidth >= 50 && actualWidth < 60)
            {
                result = -30;
            }
            else if (actualWidth >= 60 && actualWidth < 70)
            {
                result = -25;
            }
            else if (actualWidth >= 70 && actualWidth < 80)
            {
                result = -20;
            }
            else if (actualWidth >= 80 && actualWidth < 90)
            {
                result = -15;
            }
            else if (actualWidth >= 90 && actualWidth < 100)
            {
                result = -10;
            }
            else if (actualWidth >= 100 && actualWidth < 110)
            {
                result = 0;
            }
            else if (actualWidth >= 110 && actualWidth < 120)
            {
                result = 5;
            }
            else
            {
                result = 10;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only source-to-target conversion is supported.
            throw new NotSupportedException();
        }

    }
}
