/*
 * Picks the font brush for a CKeyStatus: Broken, Lost, Disabled and Planned keys get the error
 * brush, and every other status gets the normal font brush. Both brushes are looked up once from
 * application resources when the converter is created and kept in settable properties.
 */
using System;
using System.Windows.Data;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Types.CKeys;

namespace ElvoTor.ValueConverters.CKeys
{
    public class CKeyStatusToBrushConverter : IValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties

        private SolidColorBrush myBrokenStatus;
        public SolidColorBrush BrokenStatus
        {
            get { return myBrokenStatus; }
            set { myBrokenStatus = value; }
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
        /// FindResource throws if either key is missing, so the application's resources must define
        /// both before any instance is built. XAML property setters run after this constructor and
        /// can replace either brush.
        /// </summary>
        public CKeyStatusToBrushConverter()
        {
            BrokenStatus = (SolidColorBrush)Application.Current.FindResource("Brushes.Error.Font");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("Brushes.Font");
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Null yields an empty string rather than a brush; a non-null value must be a
            // CKeyStatus for the cast below.
            if (value == null)
            {
                return "";
            }

            CKeyStatus CKeyStatus = (CKeyStatus)value;

            

            if (CKeyStatus == CKeyStatus.Broken 
                || CKeyStatus == CKeyStatus.Lost 
                || CKeyStatus == CKeyStatus.Disabled 
                || CKeyStatus == CKeyStatus.Planned
                )
            {
                return BrokenStatus;
            }

            return DefaultFontColor;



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
