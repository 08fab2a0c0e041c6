using ElvoTor.Types.User;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Users
{
    /// <summary>
    /// Converts a user status to a brush
    /// </summary>
    public class UserStatusToBrushConverter : IValueConverter
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the brush for inactive users
        /// </summary>
        public SolidColorBrush UserInactive { get; set; }

        /// <summary>
        /// Gets or sets the default font color
        /// </summary>
        public SolidColorBrush DefaultFontColor { get; set; }

        #endregion

        #region Public Constructor

        public UserStatusToBrushConverter()
        {
            // The brushes are looked up once, at construction, so the application resources must
            // already contain both keys. FindResource throws if either key is missing.
            UserInactive = (SolidColorBrush)Application.Current.FindResource("color_4");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("colorFontComboBox");
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a user status to a brush.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return nothing if value doesn't exist.
            if (value == null || value == DependencyProperty.UnsetValue) return "";

            // Every status other than Inactive gets the default font colour. A value that is not a
            // UserStatus makes the cast throw.
            if ((UserStatus)value == UserStatus.Inactive)
            {
                return UserInactive;
            }
            else
            {
                return DefaultFontColor;
            }
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so bindings using it must not write values back.
            throw new NotImplementedException();
        }

        #endregion
    }
}
