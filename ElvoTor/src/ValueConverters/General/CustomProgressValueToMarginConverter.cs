/*
 * Computes a margin that moves a marker along a progress track, from two bound values: the current
 * value (index 0) and the maximum (index 1). Both values are parsed from their text form with the
 * current culture. The left margin is ratio × 200 − 25. For example, 35 of 100 gives 0.35 × 200 −
 * 25 = 45. Above a 0.7 ratio the right margin becomes −55, so 80 of 100 gives left 135 and right
 * −55.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.General
{
    public class CustomProgressValueToMarginConverter : IMultiValueConverter
    {
        #region Constructors
        public CustomProgressValueToMarginConverter() { }
        #endregion

        #region IMultiValueConverter members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // When the value has not arrived yet, the fallback is a left margin of −23.
            if(values == null || values[0] == DependencyProperty.UnsetValue)
            {
                return new Thickness(-25+2, 0, 0, 0);
            }
            double ActualValue = double.Parse(values[0].ToString());

            // A value of zero returns before the maximum is read, so index 1 is never touched in
            // that case.
            if (ActualValue == 0)
            {
                return new Thickness(-25, 0, 0, 0);
            }

            if (values[1] == null || values[1] == DependencyProperty.UnsetValue)
            {
                return new Thickness(-25+2, 0, 0, 0);
            }
            double Max = double.Parse(values[1].ToString());
            double ExtraLeft = 0;
            // The cut-off is strict: a ratio of exactly 0.7 keeps a right margin of 0.
            if((ActualValue / Max) > 0.7)
            {
                ExtraLeft = -55;
            }
            return new Thickness(((ActualValue / Max) * 100 * 2) - 25 , 0, ExtraLeft, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
