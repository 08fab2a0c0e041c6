using System;
using System.Globalization;
using System.Windows.Data;

namespace WPFInstaller.ValueConverters
{
    /// <summary>
    /// The value converter class in charge of returning an Uninstall string according 
    /// to the value parameter
    /// </summary>
    public class BooleanToInstallStringConverter : IValueConverter
    {
        #region Public Methods
        /// <summary>
        /// Method called to convert a value
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetType">Expected destination target type</param>
        /// <param name="parameter">Custom extra parameter defined in the Binding</param>
        /// <param name="culture">CultureInfo target to customize the conversion</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws for null or a non-bool value, so the bound source must be a
            // bool.
            if ((bool)value == true)
            {
               return "Option to Uninstall";
            }
            return "Option to Install";
        }
        /// <summary>
        /// Method called to convert a value
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetType">Expected destination target type</param>
        /// <param name="parameter">Custom extra parameter defined in the Binding</param>
        /// <param name="culture">CultureInfo target to customize the conversion</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always throws, so bindings using this converter must be one-way.
            throw new NotImplementedException("BooleanToVisibilityConverter");
        }
        #endregion
    }
}
