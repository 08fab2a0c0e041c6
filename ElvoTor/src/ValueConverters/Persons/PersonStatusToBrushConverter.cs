/*
 * Chooses the font brush for a PersonStatus: Inactive gets the inactive brush, and every other
 * status gets the default font brush. Both brushes are read from application resources once at
 * construction and exposed as settable properties.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using ElvoTor.DataModel.SubModel.Person;

namespace ElvoTor.ValueConverters.Persons
{
    public class PersonStatusToBrushConverter : IValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties

        private SolidColorBrush myPersonInactive;
        public SolidColorBrush PersonInactive
        {
            get { return myPersonInactive; }
            set { myPersonInactive = value; }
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
        /// FindResource throws if either key is missing, so both resources must exist before the
        /// converter is created.
        /// </summary>
        public PersonStatusToBrushConverter()
        {
            PersonInactive = (SolidColorBrush)Application.Current.FindResource("Brushes.PersonStatus.Inactive");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("Brushes.Font");
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Only a value whose exact type is PersonStatus is converted; null or any other type
            // yields an empty string instead of a brush.
            if (value == null || value.GetType() != typeof(PersonStatus))
            {
                return "";
            }

            PersonStatus PersonStatus = (PersonStatus)value;

            if (PersonStatus == PersonStatus.Inactive)
            {
                return PersonInactive;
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
