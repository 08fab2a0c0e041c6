/*
 * Colours text by whether secure info is enrolled: true gives the default font brush, and false
 * gives the brush stored under the enroll-status not-installed key. Both brushes come from
 * application resources at construction and can be replaced through their properties.
 */
using System;
using System.Windows.Data;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using ElvoTor.DataModel.SubModel.Person;

namespace ElvoTor.ValueConverters.Systems
{
    public class SystemSecureInfoToBrushConverter : IValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties

        private SolidColorBrush mySecureInfoMissing;
        public SolidColorBrush SecureInfoMissing
        {
            get { return mySecureInfoMissing; }
            set { mySecureInfoMissing = value; }
        }

        private SolidColorBrush myDefaultFontColor;

        public SolidColorBrush DefaultFontColor
        {
            get { return myDefaultFontColor; }
            set { myDefaultFontColor = value; }
        }
        #endregion

        #region Construction and Initializing

        /// <summary>
        /// FindResource throws if either resource key is missing, so both must be defined before
        /// the converter is created.
        /// </summary>
        public SystemSecureInfoToBrushConverter()
        {
            SecureInfoMissing = (SolidColorBrush)Application.Current.FindResource("Brushes.EnrollStatus.NotInstalled");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("Brushes.Font");
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Null gives an empty string; any other value is unboxed as a Boolean and must be one.
            if (value == null)
            {
                return "";
            }

            Boolean myIsSecureInfoEnrolled = (Boolean)value;

            if (myIsSecureInfoEnrolled)
            {
                return DefaultFontColor;
            }

            return SecureInfoMissing;

        }
        #endregion

        #region Methods
        #endregion

        #region Event Functions
        #endregion

        #region IValueConverter

        /// <summary>
        /// One-way only; writing back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            throw new NotImplementedException("Is not used on resource");

        }

        #endregion
    }
}
