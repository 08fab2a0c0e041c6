using System;
using System.Globalization;
using System.Windows.Data;
using WPFInstaller.Types;

namespace WPFInstaller.ValueConverters
{
    /// <summary>
    /// The value converter class in charge of returning a step description according 
    /// to the value parameter
    /// </summary>
    public class InstallStepToStringConverter : IValueConverter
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

            // Two numbered sequences are shown. Install or Update is step 1, followed by steps 2
            // to 4. Uninstall restarts at step 1 and ends at step 2.
            switch (step)
            {
                case InstallStepType.Install:
                    return "Step 1 - Installing...";
                case InstallStepType.Update:
                    return "Step 1 - Updating...";
                case InstallStepType.SQLServer:
                    return "Step 2 - Installing SQL Server 2019...";
                case InstallStepType.SQLProtocols:
                    return "Step 3 - Configuring SQL Server TCP/IP protocols...";
                case InstallStepType.Gemalto:
                    return "Step 4 - Installing Gemalto...";
                case InstallStepType.Uninstall:
                    return "Step 1 - Uninstalling Orion_CUSP...";
                case InstallStepType.UninstallSQL:
                    return "Step 2 - Uninstalling SQL Server 2019 and Uninstaller files...";
                case InstallStepType.Done:
                    return "Done!";
            }

            // Any other step value, including one outside the listed members, gives an empty
            // label.
            return "";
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
