/*
 * Formats a date for display, either a bare DateTime or the EmployeeValidDateTime of a Person of
 * type Employee, through DateAndTimeUtils. A missing date, or DateTime.MinValue treated as unset,
 * shows the localized "Not available" text. That text comes from a language manager resolved
 * lazily from the service locator. Visitors, other person types and unrecognised values give an
 * empty string.
 */
using System;
using System.Windows.Data;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;
using System.Media;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Utils.DateAndTimes;


namespace ElvoTor.ValueConverters.Persons
{
    public class EmployeeValidDateTimeToStringConverter : IValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties

        /// <summary>
        /// Static, so one language manager is fetched on first use and shared by all instances of
        /// this converter.
        /// </summary>
        private static ILanguageManager myLanguageManager;
        private static ILanguageManager LanguageManager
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

        public EmployeeValidDateTimeToStringConverter()
        {
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return LanguageManager["Not available"];
            }

            if (value is Person)
            {

               Person person = (Person)value;

                if (person.Type == PersonType.Employee)
                {

                    // Both a null date and DateTime.MinValue count as not set, and both show "Not
                    // available" instead of a formatted date.
                    if (!person.EmployeeValidDateTime.HasValue)
                    {
                        return LanguageManager["Not available"];
                    }

                    if (person.EmployeeValidDateTime == DateTime.MinValue)
                    {
                        return LanguageManager["Not available"];
                    }


                    // A new formatter is created on each call; the text layout comes from
                    // PrintDateAndTime.
                    DateAndTimeUtils myDateAndTimeUtils = new DateAndTimeUtils();

                    return myDateAndTimeUtils.PrintDateAndTime( person.EmployeeValidDateTime.Value);


                }


                if (person.Type == PersonType.Visitor)
                {

                    // Is not used.

                    return "";

                }


            }


            // Reached for a raw DateTime, and also for a Person that matched neither branch; such
            // a Person is not a DateTime and falls to the final empty string.
            if (value is DateTime)
            {

                DateTime DateTimeValue = (DateTime)value;

                if (DateTimeValue == DateTime.MinValue)
                {
                    return LanguageManager["Not available"];
                }

                DateAndTimeUtils myDateAndTimeUtils = new DateAndTimeUtils();

                return myDateAndTimeUtils.PrintDateAndTime(DateTimeValue);

            }


            return "";

        }
        #endregion

        #region Methods
        #endregion

        #region Event Functions
        #endregion

        #region IValueConverter

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            throw new NotImplementedException("Is not used on resource");

        }

        #endregion
    }
}
