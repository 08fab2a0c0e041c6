using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Users
{
    /// <summary>
    /// Converts a user name to a display string
    /// </summary>
    public class UserNameToStringConverter : IValueConverter
    {
        private ILanguageManager _languageManager;

        #region Public Constructor

        public UserNameToStringConverter()
        {}

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the language manager
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                // The language manager is fetched on first use rather than in the constructor, so
                // the service is only needed once Convert runs.
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManager;
            }
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a user name to a display string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return nothing if value doesn't exist.
            if (value == null || value == DependencyProperty.UnsetValue) return "";

            // The value must be a string. For example, "admin" is shown as the localized
            // Text_UserName followed by " (admin)".
            return LanguageManager["Text_UserName"] + " (" + (string)value + ")";
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so any binding that writes back through it throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
