using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WPFInstaller.Types;

namespace WPFInstaller.ValueConverters
{
    /// <summary>
    /// The value converter class in charge of returning a visibility according 
    /// to the value parameter
    /// </summary>
    public class InstallStepToVisibilityConverter : IValueConverter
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
            // Unboxing throws if value is null or not a boxed InstallStepType.
            InstallStepType step = (InstallStepType)value;
            if (step == InstallStepType.SQLServer)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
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
            throw new NotImplementedException();
        }
        #endregion
    }
}
