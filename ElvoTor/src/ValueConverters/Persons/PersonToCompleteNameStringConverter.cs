/*
 * Shows a person's full name, built by PersonUtils.GetPersonCompleteName, or the localized "Not
 * available" text when the binding has no value. The language manager is fetched from the service
 * locator only when that text is first needed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;
using System.Media;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.Persons;
using ElvoTor.DataModel;

namespace ElvoTor.ValueConverters.Persons
{
    public class PersonToCompleteNameStringConverter : IValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties

        /// <summary>
        /// Held per instance, unlike the static manager in EmployeeValidDateTimeToStringConverter,
        /// but likewise resolved only on first use.
        /// </summary>
        private ILanguageManager myLanguageManager;
        private ILanguageManager LanguageManager
        {
            get
            {
                if (myLanguageManager == null)
                {
                    myLanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return myLanguageManager;
            }
        }


        #endregion

        #region Construction and Initializing

        public PersonToCompleteNameStringConverter()
        {
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // UnsetValue appears when the binding source cannot be resolved; it is handled like
            // null.
            if (value==null || value== DependencyProperty.UnsetValue)
            {

                return LanguageManager["Not available"];

            }

            // Any other non-null value must be a Person, since the cast is direct.
            Person myPerson = (Person)value;

            return new PersonUtils().GetPersonCompleteName(myPerson);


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
