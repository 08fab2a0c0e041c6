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
    /// Converts a login allowed flag to a display string
    /// </summary>
    public class UserLoginAllowedToStringConverter : IValueConverter
    {
        private ILanguageManager _languageManager;

        #region Public Constructor

        public UserLoginAllowedToStringConverter()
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
                if (_languageManager == null)
                {
                    // The language manager is resolved lazily on first use, so the service is only
                    // required once Convert runs, not when the converter is created.
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManager;
            }
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a login allowed flag to a display string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return nothing if value doesn't exist.
            if (value == null || value == DependencyProperty.UnsetValue) return "";

            // The value must be a boxed bool, and any other non-null type makes the cast throw.
            // True maps to Text_Enabled and false to Text_Disabled.
            if ((bool)value == true)
            {
                return LanguageManager["Text_Enabled"];
            }
            else
            {
                return LanguageManager["Text_Disabled"];
            }
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so bindings must not write the displayed text back.
            throw new NotImplementedException();
        }

        #endregion
    }
}
