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
    /// Converts a user role to a display string
    /// </summary>
    public class UserRoleToStringConverter : IValueConverter
    {
        private ILanguageManager _languageManager;

        #region Public Constructor

        public UserRoleToStringConverter()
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
                    // The language manager is resolved on first use rather than at construction,
                    // so the service only has to exist once Convert is called.
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManager;
            }
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a user role to a display string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return nothing if value doesn't exist.
            if (value == null || value == DependencyProperty.UnsetValue) return "";

            // The value must be a UserRole, otherwise the cast throws. Any role other than
            // Approver, Supervisor or User, including one added later, shows as an empty string.
            switch ((UserRole)value)
            {
                case UserRole.Approver:
                    return LanguageManager["Text_Approver"];
                case UserRole.Supervisor:
                    return LanguageManager["Text_Supervisor"];
                case UserRole.User:
                    return LanguageManager["Text_User"];
                default:
                    return "";
            }
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so a binding that writes back through it throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
