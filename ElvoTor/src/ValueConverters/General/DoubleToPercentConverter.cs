/*
 * Converts a percentage into a fraction, and a Telerik Percent back into a fraction. Convert
 * accepts text that ends in one trailing character, such as "45%", or a double. Either one is
 * divided by 100, so both "45%" and 45.0 give 0.45. A null value gives the integer 1, and any
 * other type throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Telerik.Windows.Controls.FixedDocumentViewersUI;

namespace ElvoTor.ValueConverters.General
{
    public class DoubleToPercentConverter : IValueConverter 
    {
        #region Private Constants
        private const double DefaultFactor = 10;
        #endregion

        #region Constructor
        public DoubleToPercentConverter() { }
        #endregion

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return 1;
            }

            if (value is string)
            {
                // The last character is dropped and the rest is parsed. "12.5%" becomes 12.5,
                // which the double branch below then divides by 100.
                value = double.Parse(value.ToString().Remove(value.ToString().Length - 1, 1));
            }

            if (value is double)
            {
                return ((double)value) / 100;
            }

            throw new ArgumentException("You can only convert a percentage or a double");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or any object that is not a Percent, gives the integer 0.
            if (value as Percent == null)
            {
                return 0;
            }

            return (value as Percent).Value / 100;
        }
        #endregion
    }
}
